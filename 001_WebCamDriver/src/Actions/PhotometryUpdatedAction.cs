/*
 * Reports photometry as an enum; when unset, it reads Center, which is member zero.
 */
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class PhotometryUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Photometry Photometry { get; set; }
    }
}
