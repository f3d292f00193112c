/*
 * Action carrying a new integer iris value for one camera and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class IrisChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public int IrisValue { get; set; }
        public int CameraCount { get; set; }
    }
}
