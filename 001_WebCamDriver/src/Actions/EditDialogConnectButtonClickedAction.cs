/*
 * Action holding the values submitted from the edit dialog: the same fields as
 * ConnectButtonClickedAction plus a MacAddress, which that action lacks.
 */
namespace WebCamDriver.Actions
{
    public class EditDialogConnectButtonClickedAction : Redux.IAction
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
