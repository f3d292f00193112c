/*
 * Action carrying an integer shutter speed value for one camera and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class ExposureShutterSpeedChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public int ShutterSpeedValue { get; set; }
        public int CameraCount { get; set; }
    }
}
