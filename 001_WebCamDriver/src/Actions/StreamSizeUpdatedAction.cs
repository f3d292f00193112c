/*
 * Carries a VideoStream list for one MAC address and is typed as IStreamUpdatedAction.
 */
using System.Collections.Generic;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class StreamSizeUpdatedAction : IStreamUpdatedAction
    {
        public string MacAddress { get; set; }
        public List<VideoStream> Value { get; set; }
    }
}
