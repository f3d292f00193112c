/*
 * Action carrying a new Standby.Status for the camera at a MAC address.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class StandbyUpdatedAction: Redux.IAction
    {
        public string MacAddress { get; set; }
        public Standby.Status StandbyStatus { get; set; }
    }
}
