/*
 * Action carrying the MAC address and display name of an added camera.
 */
using Redux;


namespace WebCamDriver.Actions
{
    public class CameraAddedAction : IAction
    {
        public string MacAddress { get; set; }
        public string CameraName { get; set; }
    }
}
