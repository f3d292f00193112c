/*
 * Payload-free action; its type alone signals that the main window has loaded.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class MainWindowLoadedAction : IAction
    {
    }
}
