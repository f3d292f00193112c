/*
 * Empty action that implements IWindowClosingAction rather than IAction directly.
 */
using Redux;

namespace WebCamDriver.Actions
{
    public class MainWindowClosingAction : IWindowClosingAction
    {
    }
}
