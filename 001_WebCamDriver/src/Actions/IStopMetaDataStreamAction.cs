/*
 * Contract for stop actions that exposes only a MacAddress.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public interface IStopMetaDataStreamAction : IAction
    {
        string MacAddress { get; set; }
    }
}
