/*
 * Reports gain state: the value, minimum, maximum and mode are nullable, so each may be omitted,
 * and the mode list is null until assigned.
 */
using System.Collections.Generic;
using Redux;
using static WebCamDriver.Models.States.Gain;

namespace WebCamDriver.Actions
{
    public class GainUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int? GainValue { get; set; }
        public int? GainMinValue { get; set; }
        public int? GainMaxValue { get; set; }
        public GainMode? GainMode { get; set; }
        public List<GainMode> GainModeList { get; set; }
    }
}
