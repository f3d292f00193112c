/*
 * Action holding the values entered for a new connection: camera name, IPv4 address, credentials,
 * SSL flag, port, RTSP port, guest flag and CameraCount.
 */
namespace WebCamDriver.Actions
{
    public class ConnectButtonClickedAction : Redux.IAction
    {
        public string CameraName { get; set; }
        public string IPv4Address { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsSSL { get; set; }
        public uint Port { get; set; }
        public uint RTSPportNo { get; set; }
        public bool IsGuest { get; set; }
        public int CameraCount { get; set; }
    }
}
