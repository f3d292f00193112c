/*
 * Action carrying white-balance data for a MAC address: a nullable mode and colour temperature,
 * plus a list of temperatures.
 */
using System.Collections.Generic;

namespace WebCamDriver.Actions
{
    public class WhiteBalanceUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public WebCamDriver.Models.States.WhiteBalance.Mode? WhiteBalanceMode { get; set; }
        public int? ColorTemperatureValue { get; set; }
        public List<int> ColorTemperatureList { get; set; }
    }
}
