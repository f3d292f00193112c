/*
 * Requests an information fetch for the camera at MacAddress and CameraCount.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class FetchInformationAsyncAction : IAction
    {
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
    }
}
