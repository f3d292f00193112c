/*
 * Action carrying a photometry choice as a string, unlike the enum-typed update action.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class PhotometryChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
        public int CameraCount { get; set; }
    }
}
