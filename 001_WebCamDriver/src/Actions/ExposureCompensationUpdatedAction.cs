/*
 * Current, minimum and maximum are nullable, so each one can be left unset independently.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class ExposureCompensationUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int? Current { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }
}
