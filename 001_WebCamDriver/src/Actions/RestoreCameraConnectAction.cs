/*
 * Action holding the connection settings of a saved camera: name, IPv4 address, credentials, SSL
 * flag, port and RTSP port, guest flag, MAC address and count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class RestoreCameraConnectAction : IAction
    {
        public string CameraName { get; set; }
        public string IPv4Address { get; set; }
        
        public string UserName { get; set; }
        
        public string Password { get; set; }

        public bool IsSSL { get; set; }

        public uint Port { get; set; }
        public uint RTSPportNo { get; set; }
        
        public bool IsGuest { get; set; }
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
    }
}
