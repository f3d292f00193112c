/*
 * Action carrying a Message produced when a result is confirmed.
 */
using WebCamDriver.Models.States;

namespace WebCamDriver.Actions
{
    public class OnConfirmedResultAction : Redux.IAction
    {
        public Message Message { get; set; }
    }
}
