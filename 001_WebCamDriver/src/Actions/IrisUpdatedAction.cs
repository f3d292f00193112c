/*
 * Reports iris state: the mode and the value are nullable, each comes with a list of options, and
 * both lists are null until assigned.
 */
using System.Collections.Generic;
using Redux;
using static WebCamDriver.Models.States.Iris;


namespace WebCamDriver.Actions
{
    public class IrisUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public IrisMode? Mode { get; set; }
        public List<IrisMode> ModeList { get; set; }
        public int? IrisValue { get; set; }
        public List<int> IrisValueList { get; set; }
    }
}
