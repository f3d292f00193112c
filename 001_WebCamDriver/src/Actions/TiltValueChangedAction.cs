/*
 * Action carrying a new integer tilt value for one camera and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class TiltValueChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int CameraCount { get; set; }
    }
}
