/*
 * Reports a camera's shooting mode; when unset, the enum reads UnSelect, which is member zero.
 */
using Redux;
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class ShootingModeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public ShootingMode Mode { get; set; }
    }
}
