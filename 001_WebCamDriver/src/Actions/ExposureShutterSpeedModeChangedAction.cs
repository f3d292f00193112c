/*
 * Action carrying a ShutterSpeedMode, the enum nested in the Exposure state type and imported
 * through a static using.
 */
using Redux;
using static WebCamDriver.Models.States.Exposure;

namespace WebCamDriver.Actions
{
    public class ExposureShutterSpeedModeChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public ShutterSpeedMode Mode { get; set; }
        public int CameraCount { get; set; }
    }
}
