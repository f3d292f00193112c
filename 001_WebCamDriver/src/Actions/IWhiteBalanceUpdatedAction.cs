/*
 * Contract for white balance update actions, exposing only a MacAddress.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public interface IWhiteBalanceUpdatedAction : IAction
    {
        string MacAddress { get; set; }
    }
}
