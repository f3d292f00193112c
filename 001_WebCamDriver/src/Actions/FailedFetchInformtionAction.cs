/*
 * Action reporting a failed information fetch for a MAC address.
 */
namespace WebCamDriver.Actions
{
    public class FailedFetchInformtionAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
    }
}
