/*
 * Reports shutter speed state: the current value and mode are nullable, so either may be absent,
 * and the value and mode lists stay null unless assigned.
 */
using System.Collections.Generic;
using Redux;
using static WebCamDriver.Models.States.Exposure;

namespace WebCamDriver.Actions
{
    public class ExposureShutterSpeedUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int? ShutterSpeedCurrentValue { get; set; }
        public List<int> ShutterSpeedValueList { get; set; }
        public ShutterSpeedMode? Mode { get; set; }
        public List<ShutterSpeedMode> ModeList { get; set; }
    }
}
