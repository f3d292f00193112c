/*
 * Stream update carrying a list of VideoStream entries, reaching IAction through
 * IStreamUpdatedAction.
 */
using System.Collections.Generic;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class StreamFrateUpdatedAction : IStreamUpdatedAction
    {
        public string MacAddress { get; set; }
        public List<VideoStream> Value { get; set; }
    }
}
