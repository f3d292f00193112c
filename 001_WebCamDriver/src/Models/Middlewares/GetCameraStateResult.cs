/*
 * Carries a camera's connection state and whether control and video are permitted.
 * TryConnectCamConAction compares the two flags with what the caller expected.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Models.Middlewares
{
    public class GetCameraStateResult
    {

        public GetCameraStateResult(CameraState cameraState, bool isControlEnabled, bool isVideoEnabled)
        {
            CameraState = cameraState;
            IsControlEnabled = isControlEnabled;
            IsVideoEnabled = isVideoEnabled;
        }

        public CameraState CameraState { get; set; }
        public bool IsControlEnabled { get; set; }
        public bool IsVideoEnabled { get; set; }
    }
}
