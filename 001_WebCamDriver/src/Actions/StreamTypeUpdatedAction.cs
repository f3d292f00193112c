/*
 * A stream update for one MAC address; its Value list is null until assigned.
 */
using System.Collections.Generic;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class StreamTypeUpdatedAction : IStreamUpdatedAction
    {
        public string MacAddress { get; set; }
        public List<VideoStream> Value { get; set; }
    }
}
