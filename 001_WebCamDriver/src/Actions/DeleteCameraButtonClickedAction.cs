/*
 * Implements both stop interfaces, so code matching either interface can take this action,
 * including its multiple-MAC flag.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class DeleteCameraButtonClickedAction : IAction, IStopInformationRequestAction, IStopMetaDataStreamAction
    {
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
        public bool IsMultipleMacAddress { get; set; }
    }
}
