/*
 * Action carrying a stream count, possibly null, for a MAC address.
 */
namespace WebCamDriver.Actions
{
    public class StreamCountUpdatedAction : IStreamUpdatedAction, Redux.IAction
    {
        public string MacAddress { get; set; }
        public int? Count { get; set; }
    }
}
