/*
 * Redux action carrying everything known about a connected camera: host, camera and model names,
 * MAC, IPv6 address and flag, firmware, SSL flag, HTTP and RTSP ports as unsigned integers,
 * credentials, guest flag and a camera count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class CameraConnectedAction : IAction
    {
        public string HostName { get; set; }
        public string CameraName { get; set; }
        public string ModelName { get; set; }
        public string MacAddress { get; set; }
        public string IPv6Address { get; set; }
        public bool IsIPv6 { get; set; }
        public string FirmVersion { get; set; }
        public bool IsSsl { get; set; }
        public uint PortNo { get; set; }
        public uint RTSPportNo { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsGuest { get; set; }
        public int CameraCount { get; set; }
    }
}
