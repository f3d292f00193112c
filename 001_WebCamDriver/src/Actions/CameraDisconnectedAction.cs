/*
 * Disconnect action; it is also an IStopMetaDataStreamAction, so it exposes MacAddress through
 * that interface.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class CameraDisconnectedAction : IAction, IStopMetaDataStreamAction
    {
        public string MacAddress { get; set; }
        public int CameraCount { get; set; }
    }
}
