/*
 * Action carrying an IrisMode, the enum nested in the Iris state type, for one camera.
 */
using Redux;
using static WebCamDriver.Models.States.Iris;

namespace WebCamDriver.Actions
{
    public class IrisModeChangedAction : IAction
    {
        public string MacAddress { get; set; }
        public IrisMode Mode { get; set; }
        public int CameraCount { get; set; }
    }
}
