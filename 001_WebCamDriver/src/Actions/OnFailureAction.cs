/*
 * Action carrying a Message to be reported for a failure.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class OnFailureAction : Redux.IAction
    {
        public Message Message { get; set; }
    }
}
