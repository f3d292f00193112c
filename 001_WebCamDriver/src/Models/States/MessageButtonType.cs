/*
 * Button sets for a message; Ok is member zero and the default.
 */
namespace WebCamDriver.Models.States
{
    public enum MessageButtonType
    {
        Ok,
        OkCancel,
        YesNo
    }
}
