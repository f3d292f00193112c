/*
 * Message severity levels; Error is member zero and so the default.
 */
namespace WebCamDriver.Models.States
{
    public enum MessageType
    {
        Error,
        Warning,
        Confirm
    }
}
