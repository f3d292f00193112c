/*
 * Action reporting a confirmed CameraState for the camera at a MAC address, with CameraCount.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class CameraStateConfirmedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public CameraState State { get; set; }

        public int CameraCount { get; set; }
    }
}
