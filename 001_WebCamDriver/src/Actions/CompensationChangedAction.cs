/*
 * Action carrying an integer exposure compensation value for the camera identified by MacAddress
 * and CameraCount.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class CompensationChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public int ExposureCompensationValue { get; set; }
        public int CameraCount { get; set; }
    }
}
