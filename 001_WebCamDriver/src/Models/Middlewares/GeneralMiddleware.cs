/*
 * Opens a camera's settings page in an external process when its link is clicked. The camera whose
 * MacAddress matches the action is looked up in the store, and its address is launched through
 * IExecuteProcess. Every action, this one included, is then forwarded to next.
 */
using Redux;
using System;
using System.Linq;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;

namespace WebCamDriver.Models.Middlewares
{
    public class GeneralMiddleware
    {
        private IExecuteProcess _executeProcess;
        public GeneralMiddleware(IExecuteProcess executeProcess)
        {
            _executeProcess = executeProcess;
        }

        public Func<Dispatcher, Dispatcher> OpenSettingPageLinkMiddleware(IStore<State> store)
        {
            return next => action =>
            {
                switch (action)
                {
                case SettingPageLinkClickedAction sp:
                    var camera = store.GetState().ApplicationState.CameraList.Entity.FirstOrDefault(l => l.MacAddress == sp.MacAddress );
                    if (camera != null)
                    {
                        string url = (camera.IsSsl ? "https://" :"http://") + camera.HostName + ":" + camera.PortNo.ToString();
                        _executeProcess.StartProcess(url);
                    }
                    break;

                default:
                    break;
                }
                    return next(action);
            };
        }
    }
}
