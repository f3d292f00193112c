using Redux;

namespace WebCamDriver.Actions
{
    /// <summary>
    /// Sent when a window closes; FileMiddleware saves the camera list and config on it.
    /// </summary>
    public interface IWindowClosingAction : IAction
    {
    }
}
