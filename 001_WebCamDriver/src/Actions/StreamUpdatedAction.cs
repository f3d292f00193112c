/*
 * Declares the shared stream-update contract, which exposes only MacAddress, and a general
 * implementation that also carries the full VideoStream list.
 */
using System.Collections.Generic;
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public interface IStreamUpdatedAction : IAction
    {
        string MacAddress { get; set; }
    }

    public class StreamUpdatedAction : IStreamUpdatedAction
    {
        public string MacAddress { get; set; }
        public List<VideoStream> Value { get; set; }
    }
}
