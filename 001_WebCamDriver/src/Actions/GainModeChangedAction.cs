/*
 * Action carrying a GainMode, the enum nested in the Gain state type, for one camera.
 */
using Redux;
using static WebCamDriver.Models.States.Gain;

namespace WebCamDriver.Actions
{
    public class GainModeChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public GainMode Mode { get; set; }
        public int CameraCount { get; set; }
    }
}
