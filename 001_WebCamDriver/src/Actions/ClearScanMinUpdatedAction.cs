/*
 * Action pairing a camera MAC address with a ClearScanMin value held as text.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class ClearScanMinUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }
}
