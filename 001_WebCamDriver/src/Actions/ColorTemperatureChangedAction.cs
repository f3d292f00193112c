/*
 * Action carrying a new integer color temperature for one camera and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class ColorTemperatureChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int CameraCount { get; set; }
    }
}
