/*
 * Holds the same camera fields as the connected action, plus EditedMacAddress, so an edit can
 * carry two MAC addresses side by side: one in MacAddress and one in EditedMacAddress, along with
 * host, credentials, ports and flags.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class EditedCameraInfomationAction : IAction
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
        public string EditedMacAddress { get; set; }
        public int CameraCount { get; set; }
    }
}
