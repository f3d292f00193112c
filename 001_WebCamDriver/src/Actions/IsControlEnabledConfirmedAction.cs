/*
 * Action reporting whether control and video are enabled for the camera at a MAC address, with
 * credentials and CameraCount.
 */
namespace WebCamDriver.Actions
{
    public class IsControlEnabledConfirmedAction : Redux.IAction
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string MacAddress { get; set; }

        public bool IsControlEnabled { get; set; }

        public bool IsVideoEnabled { get; set; }

        public int CameraCount { get; set; }
    }
}
