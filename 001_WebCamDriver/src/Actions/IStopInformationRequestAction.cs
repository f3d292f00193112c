/*
 * Contract for stop actions, exposing the MAC address, a multiple-MAC flag and the camera count.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public interface IStopInformationRequestAction : IAction
    {
        string MacAddress { get; set; }
        bool IsMultipleMacAddress { get; set; }
        int CameraCount { get; set; }
    }
}
