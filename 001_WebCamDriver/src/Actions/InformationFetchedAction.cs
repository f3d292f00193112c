/*
 * Action carrying fetched information for a MAC address as string key-value pairs.
 */
using System.Collections.Generic;
using WebCamDriver.Models.Middlewares;

namespace WebCamDriver.Actions
{
    public class InformationFetchedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<string, string> Items { get; set; }
    }
}
