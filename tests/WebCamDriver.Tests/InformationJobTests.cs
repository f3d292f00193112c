using System;
using System.Linq;
using CameraStandIn;
using WebCamDriver.Actions;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using Xunit;
using static WebCamDriver.Models.States.Exposure;
using static WebCamDriver.Models.States.Gain;
using static WebCamDriver.Models.States.Iris;

namespace WebCamDriver.Tests
{
    /// <summary>Information polling through the store as the program joins it, against the camera stand-in.</summary>
    public sealed class InformationJobTests : StandInTestBase
    {
        /// <summary>
        /// Returns null when the table has no entry for the MAC address. The store argument lets a
        /// test read a store other than the shared one.
        /// </summary>
        private CameraInformation Information(string mac, Redux.IStore<State> store = null)
            => (store ?? _store).GetState().InformationState.CameraInformationTable.TryGetValue(mac, out var information) ? information : null;

        /// <summary>Connects the camera and asks for its information, as the main window and ObservableCamera do.</summary>
        private CameraStandIn.CameraStandIn StartPolledCamera(string mac, Action<CameraStandIn.CameraStandIn> prepare = null)
        {
            var camera = StartCamera(new CameraOptions { MacAddress = mac });
            // Runs before Connect, so settings made here are already in place at the first fetch.
            prepare?.Invoke(camera);
            Connect(camera);
            _store.Dispatch(new CameraAddedAction { MacAddress = mac, CameraName = "Stage" });
            _store.Dispatch(new FetchInformationAsyncAction { MacAddress = mac, CameraCount = 1 });
            Eventually.Until(() => Information(mac).StreamList.Entity.Stream.Count == 2, "the first information");
            return camera;
        }

        /// <summary>
        /// CameraCount 1 matches the single entry that StartPolledCamera makes.
        /// </summary>
        private void Delete(string mac, Redux.IStore<State> store = null)
            => (store ?? _store).Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac, CameraCount = 1 });

        /// <summary>
        /// Single throws unless the store holds exactly one camera.
        /// </summary>
        private static CameraState StateOf(Redux.IStore<State> store) => store.GetState().ApplicationState.CameraList.Entity.Single().State;

        [Fact]
        public void PollingKeepsTheCamerasInformationAndItsChanges()
        {
            // Infrared is switched on before connecting, and the first fetch reports it as
            // InfraredState.On.
            var camera = StartPolledCamera("00:1A:2B:00:01:01", c => c.Set("c.1.dn", "on"));

            var information = Information("00:1A:2B:00:01:01");
            Assert.Equal((-17000, 17000, 0), (information.Pan.Entity.Min, information.Pan.Entity.Max, information.Pan.Entity.Value));
            Assert.Equal((1200, 6000, 4000), (information.Zoom.Entity.Min, information.Zoom.Entity.Max, information.Zoom.Entity.Value));
            Assert.Equal(new[] { (1, "h264", "1920x1080", "30000"), (2, "h264", "640x360", "15000") },
                         information.StreamList.Entity.Stream.Select(s => (s.StreamNumber, s.StreamType, s.StreamSize, s.StreamFrate)));
            Assert.Equal(2, information.StreamList.Entity.StreamCount);
            Assert.Equal(new[] { 60, 125, 250, 500, 1000 }, information.Exposure.Entity.ShutterSpeedList);
            Assert.Equal(new[] { 200, 400, 800, 1600, 65535 }, information.Iris.Entity.IrisList);
            Assert.Equal((WhiteBalance.Mode.Auto, 5600), (information.WhiteBalance.Entity.WhiteBalanceMode, information.WhiteBalance.Entity.ColorTemperatureValue));
            Assert.Equal((Standby.Status.Idle, InfraredState.On, ShootingMode.Auto), (information.Standby.Entity, information.InfraredMode.Entity, information.CurrentShootingMode.Entity));
            // The same value is also reachable as a raw string keyed by its item name.
            Assert.Equal("5994", information.RawValues["c.1.me.clearscan.min"].Entity);

            // A change made on the camera side must reach the store through polling alone, with no
            // action dispatched.
            camera.Set("c.1.pan", "-4500");
            Eventually.Until(() => Information("00:1A:2B:00:01:01").Pan.Entity.Value == -4500, "the changed pan");
            // Deleting stops the polling, so it does not run on after the test.
            Delete("00:1A:2B:00:01:01");
        }

        [Fact]
        public void DeletingTheCameraStopsItsPollingAndClosesItsSession()
        {
            var camera = StartPolledCamera("00:1A:2B:00:01:02");
            // A polled camera holds exactly one open session.
            Assert.Equal(1, camera.OpenSessionCount);

            Delete("00:1A:2B:00:01:02");

            Eventually.Until(() => camera.OpenSessionCount == 0, "the session to close");
            // Deletion also removes the camera's information entry.
            Assert.Null(Information("00:1A:2B:00:01:02"));
            // A polling that went on would open its session again once the camera answered.
            System.Threading.Thread.Sleep(InformationMiddleware.StateCheckInterval + TimeSpan.FromSeconds(1));
            // The count is still zero after longer than one state-check interval, so no polling
            // reopened the session.
            Assert.Equal(0, camera.OpenSessionCount);
        }

        [Fact]
        public void ControlCommandsReachTheCameraThroughThePolledSessionAndComeBack()
        {
            const string mac = "00:1A:2B:00:01:03";
            var camera = StartPolledCamera(mac);

            // All thirteen commands target the single entry made by StartPolledCamera and are
            // dispatched without waiting.
            _store.Dispatch(new PanValueChangedAction { MacAddress = mac, CameraCount = 1, Value = 1500 });
            _store.Dispatch(new TiltValueChangedAction { MacAddress = mac, CameraCount = 1, Value = -3000 });
            _store.Dispatch(new ZoomValueChangedAction { MacAddress = mac, CameraCount = 1, Value = 2500 });
            _store.Dispatch(new ExposureShutterSpeedModeChangedAction { MacAddress = mac, CameraCount = 1, Mode = ShutterSpeedMode.Slow });
            _store.Dispatch(new ExposureShutterSpeedChangedAction { MacAddress = mac, CameraCount = 1, ShutterSpeedValue = 125 });
            _store.Dispatch(new IrisModeChangedAction { MacAddress = mac, CameraCount = 1, Mode = IrisMode.Manual });
            _store.Dispatch(new IrisChangedAction { MacAddress = mac, CameraCount = 1, IrisValue = 800 });
            _store.Dispatch(new CompensationChangedAction { MacAddress = mac, CameraCount = 1, ExposureCompensationValue = -2 });
            _store.Dispatch(new WhiteBaranceModeChangedAction { MacAddress = mac, CameraCount = 1, Value = "kelvin" });
            _store.Dispatch(new ColorTemperatureChangedAction { MacAddress = mac, CameraCount = 1, Value = 3200 });
            _store.Dispatch(new PhotometryChangedAction { MacAddress = mac, CameraCount = 1, Value = "backlight" });
            _store.Dispatch(new GainModeChangedAction { MacAddress = mac, CameraCount = 1, Mode = GainMode.Manual });
            _store.Dispatch(new GainChangedAction { MacAddress = mac, CameraCount = 1, GainValue = 12 });

            // Waits until the first and last commands show in the polled information before
            // checking all of them.
            Eventually.Until(() => Information(mac).Gain.Entity.GainValue == 12 && Information(mac).Pan.Entity.Value == 1500, "the commands to come back");
            var information = Information(mac);
            Assert.Equal((1500, -3000, 2500), (information.Pan.Entity.Value, information.Tilt.Entity.Value, information.Zoom.Entity.Value));
            Assert.Equal((ShutterSpeedMode.Slow, 125), (information.Exposure.Entity.CurrentShutterSpeedMode, information.Exposure.Entity.ShutterSpeedValue));
            Assert.Equal((IrisMode.Manual, 800), (information.Iris.Entity.CurrentIrisMode, information.Iris.Entity.IrisValue));
            Assert.Equal(-2, information.ExposureCompensation.Entity.ExposureCompensationCurrentValue);
            Assert.Equal((WhiteBalance.Mode.Kelvin, 3200), (information.WhiteBalance.Entity.WhiteBalanceMode, information.WhiteBalance.Entity.ColorTemperatureValue));
            Assert.Equal(Photometry.Backlight, information.CurrentPhotometry.Entity);
            Assert.Equal((GainMode.Manual, 12), (information.Gain.Entity.CurrentGainMode, information.Gain.Entity.GainValue));
            Assert.Equal("12", camera.Get("c.1.me.gain"));
            Delete(mac);
        }

        [Fact]
        public void AStoppedCameraIsResetAndUnconnectableUntilItAnswersAgain()
        {
            const string mac = "00:1A:2B:00:01:04";
            var camera = StartPolledCamera(mac);
            // The port is kept so the camera can be restarted where the stored entry still points.
            var port = camera.Port;

            camera.Dispose();

            Eventually.Until(() => _store.GetState().ApplicationState.CameraList.Entity.Single().State == CameraState.Unconnectable, "Unconnectable");
            // Losing the camera resets its information: standby becomes Unconnected and the stream
            // list is emptied.
            Assert.Equal((Standby.Status.Unconnected, 0), (Information(mac).Standby.Entity, Information(mac).StreamList.Entity.Stream.Count));

            StartCamera(new CameraOptions { MacAddress = mac }, port);

            // A camera that answers again on the same port is found by polling and turns
            // Connectable without a new connect.
            Eventually.Until(() => _store.GetState().ApplicationState.CameraList.Entity.Single().State == CameraState.Connectable, "Connectable");
            Eventually.Until(() => Information(mac).StreamList.Entity.Stream.Count == 2, "the information again");
            Delete(mac);
        }

        [Fact]
        public void ACameraInStandbyIsListedAsStandbyUntilItIsIdle()
        {
            const string mac = "00:1A:2B:00:01:05";
            var camera = StartCamera(new CameraOptions { MacAddress = mac });
            // The camera is put into standby before connecting, so the first fetch finds it there.
            camera.Set("f.standby", "standby");
            Connect(camera);
            _store.Dispatch(new CameraAddedAction { MacAddress = mac, CameraName = "Stage" });
            _store.Dispatch(new FetchInformationAsyncAction { MacAddress = mac, CameraCount = 1 });

            Eventually.Until(() => StateOf(_store) == CameraState.Standby, "Standby");

            camera.Set("f.standby", "idle");
            // Returning to idle moves the entry back to Connectable, and the information is
            // fetched again.
            Eventually.Until(() => StateOf(_store) == CameraState.Connectable, "Connectable");
            Eventually.Until(() => Information(mac).StreamList.Entity.Stream.Count == 2, "the information");
            Delete(mac);
        }

        [Fact]
        public void ASavedCameraThatIsOffAtStartIsPolledOnceItAnswers()
        {
            const string mac = "00:1A:2B:00:01:06";
            // A free port with nothing listening on it yet, so the saved camera cannot answer at
            // first.
            var port = CameraStandIn.CameraStandIn.FreePort();
            // Adds the camera straight to the list without logging in. The next action saves that
            // list to file.
            _store.Dispatch(new CameraConnectedAction { MacAddress = mac, CameraName = "Late", HostName = "127.0.0.1", PortNo = (uint)port, UserName = "root", Password = "camera", CameraCount = 1 });
            _store.Dispatch(new CameraListUpdateAction());

            var restored = RestoreSavedCameras();
            Eventually.Until(() => StateOf(restored) == CameraState.Unconnectable, "Unconnectable");

            StartCamera(new CameraOptions { MacAddress = mac }, port);
            Eventually.Until(() => StateOf(restored) == CameraState.Connectable, "Connectable");
            Eventually.Until(() => Information(mac, restored).StreamList.Entity.Stream.Count == 2, "the information");
            // The camera is deleted from the restored store, since that is the store polling it.
            Delete(mac, restored);
        }
    }
}
