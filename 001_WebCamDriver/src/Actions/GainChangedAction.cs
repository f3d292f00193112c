/*
 * Action carrying a new integer gain value for one camera and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class GainChangedAction : IAction
    {
        public string MacAddress { get; set; }

        public int GainValue { get; set; }
        public int CameraCount { get; set; }
    }
}
