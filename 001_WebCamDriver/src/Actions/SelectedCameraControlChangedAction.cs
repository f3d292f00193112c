/*
 * Action naming, by MAC address, the camera selected for control.
 */
namespace WebCamDriver.Actions
{
    public class SelectedCameraControlChangedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }
}
