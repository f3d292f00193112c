/*
 * Action carrying a white balance mode as a string value for one camera.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class WhiteBaranceModeChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
        public int CameraCount { get; set; }
    }
}
