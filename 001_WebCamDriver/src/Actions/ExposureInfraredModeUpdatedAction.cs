/*
 * Reports infrared mode per MAC; the non-nullable enum reads On when unset.
 */
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class ExposureInfraredModeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public InfraredState InfraredMode { get; set; }
    }
}
