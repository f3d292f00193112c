/*
 * Action pairing camera credentials, MAC address, count and guest flag with two flags saying
 * whether control and video are enabled.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class CameraControlAuthorityAction : IAction
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
        public bool IsGuest { get; set; }

        public bool IsControlEnabled { get; set; }
        public bool IsVideoEnabled { get; set; }
    }
}
