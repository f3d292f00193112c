/*
 * Action reporting a confirmed CameraState with the connection settings used: credentials, SSL
 * flag, port, guest flag, IPv4 address, MAC address and CameraCount.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class CameraStateConfirmedProtocolAction : Redux.IAction
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsSsl { get; set; }

        public uint PortNo { get; set; }

        public bool IsGuest { get; set; }

        public string IPv4Address { get; set; }

        public string MacAddress { get; set; }

        public CameraState State { get; set; }

        public int CameraCount { get; set; }
    }
}
