/*
 * Gives tests a store built as the program builds it, plus CameraStandIn servers that are disposed
 * with the test. Each test class instance gets its own store and process recorder, but all stores
 * share FileIO.Instance and CameraProtocolFactory.Instance. Connect and RestoreSavedCameras
 * dispatch the connect and restore actions and wait for their outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraStandIn;
using Prism.DryIoc;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;

namespace WebCamDriver.Tests
{
    /// <summary>A store as the program joins it, and camera stand-ins that end with the test.</summary>
    public abstract class StandInTestBase : IDisposable
    {
        protected readonly RecordingProcess _process = new RecordingProcess();
        protected readonly IStore<State> _store;
        private readonly List<IDisposable> _cameras = new List<IDisposable>();

        protected StandInTestBase()
        {
            _store = CreateStore(_process);
        }

        /// <summary>The store as App.RegisterTypes makes it, with a process starter that only records.</summary>
        internal static IStore<State> CreateStore(IExecuteProcess process = null)
            => StoreBuilder.Create(new DryIocContainerExtension(), FileIO.Instance, CameraProtocolFactory.Instance, process ?? new RecordingProcess());

        public void Dispose() => _cameras.ForEach(c => c.Dispose());

        protected CameraStandIn.CameraStandIn StartCamera(CameraOptions options, int port = 0)
        {
            var camera = new CameraStandIn.CameraStandIn(options, port).Start();
            _cameras.Add(camera);
            return camera;
        }

        /// <summary>Adds the camera as CameraLogin does; null when the store reports a failure.</summary>
        protected Camera Connect(CameraStandIn.CameraStandIn camera, string user = "root", string password = "camera", int count = 1, bool isGuest = false)
        {
            // The message from before connecting is kept, so any later change to it can be read as
            // the failure report.
            var lastMessage = _store.GetState().ApplicationState.Message.Entity;
            _store.Dispatch(new ConnectButtonClickedAction
            {
                CameraName = "Stage", IPv4Address = "127.0.0.1", Port = (uint)camera.Port, RTSPportNo = 554,
                UserName = user, Password = password, IsGuest = isGuest, CameraCount = count,
            });
            // Ends on success, when an entry with this count appears, or on failure, when the
            // message object differs from the kept one. A connect that does neither times out.
            Eventually.Until(() => _store.GetState().ApplicationState.CameraList.Entity.Any(c => c.CameraCount == count)
                                   || _store.GetState().ApplicationState.Message.Entity != lastMessage, "the connect result");
            // Null when no entry with this count exists, which is how a failed connect shows.
            return _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.CameraCount == count);
        }

        /// <summary>A new store that loads the saved files and reconnects their cameras, as the main window does at start.</summary>
        protected IStore<State> RestoreSavedCameras()
        {
            // The new store shares the recorder and, through the shared singletons, the files the
            // first store saved.
            var restored = CreateStore(_process);
            restored.Dispatch(new MainWindowLoadedAction());
            var cameras = restored.GetState().ApplicationState.CameraList.Entity;
            // Loading fills the list from file first. The video-restore and per-camera reconnect
            // actions then use those entries.
            restored.Dispatch(new CameraListRestoredAction { RestoredVideo = cameras.Select(c => new RestoredVideo { MacAddress = c.MacAddress, CameraName = c.CameraName }).ToList() });
            foreach (var c in cameras)
            {
                restored.Dispatch(new RestoreCameraConnectAction
                {
                    CameraName = c.CameraName, IPv4Address = c.HostName, UserName = c.UserName, Password = c.Password, IsSSL = c.IsSsl,
                    Port = c.PortNo, RTSPportNo = c.RTSPPortNo, IsGuest = c.IsGuest, MacAddress = c.MacAddress, CameraCount = c.CameraCount,
                });
            }
            return restored;
        }

        protected string FailureOf(Func<Camera> connect)
        {
            // Fails the test if the connect succeeded, then returns the sentence of the message
            // the failure left.
            Xunit.Assert.Null(connect());
            return _store.GetState().ApplicationState.Message.Entity.Sentence;
        }
    }
}
