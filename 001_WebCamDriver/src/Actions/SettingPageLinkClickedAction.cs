/*
 * Action naming, by MAC address, the camera whose settings link was clicked.
 */
namespace WebCamDriver.Actions
{
    public class SettingPageLinkClickedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }
}
