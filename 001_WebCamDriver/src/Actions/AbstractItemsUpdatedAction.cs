/*
 * Action carrying a MAC address and a map from AbstractItem keys to string values.
 */
using System.Collections.Generic;
using WebCamDriver.Models.Middlewares;

namespace WebCamDriver.Actions
{
    public class AbstractItemsUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<AbstractItem, string> Items { get; set; }
    }
}
