/*
 * Runs the camera jobs through the base class's store, against camera servers that StartCamera
 * opens on local ports, and checks the resulting camera list, messages and protocols. Several jobs
 * finish after Dispatch returns, so the tests poll with Eventually.Until before asserting, and
 * pause for a fixed time where a late result must be given the chance to land.
 * CameraProtocolFactory is reached through its static Instance, so its entries outlive each test's
 * store, and the tests remove the protocols they expect to remain, filed under the MAC address
 * followed by the camera count.
 */
using System;
using System.Linq;
using CameraDiscoveryCore;
using CameraStandIn;
using Prism.Services.Dialogs;
using WebCamDriver.Actions;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;
using WebCamDriver.ViewModels;
using Xunit;

namespace WebCamDriver.Tests
{
    /// <summary>The camera jobs through the store as the program joins it, against the camera stand-in.</summary>
    public sealed class CameraJobTests : StandInTestBase
    {
        [Fact]
        public void AddListsTheCameraAsItDescribesItself()
        {
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:01", Model = "Selnevel CR-N700", Firmware = "2.1.0" });

            var added = Connect(camera);

            // The model name is expected without the leading word, so Selnevel CR-N700 gives
            // CR-N700; the port is the one the camera server listens on.
            Assert.Equal(("00:1A:2B:00:00:01", "CR-N700", "2.1.0", CameraState.Connectable, (uint)camera.Port, "Stage"),
                         (added.MacAddress, added.ModelName, added.FirmVersion, added.State, added.PortNo, added.CameraName));
            // The key is the MAC address followed by camera count 1; it is removed so that later
            // tests start from an empty shared factory.
            Assert.True(CameraProtocolFactory.Instance.ExistsCameraProtocol("00:1A:2B:00:00:011"));
            CameraProtocolFactory.Instance.RemoveCameraProtocol("00:1A:2B:00:00:011");
        }

        [Fact]
        public void AddReportsEachRefusalAsItsMessage()
        {
            // This camera refuses guests, which the guest attempt below must report.
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:02", IsGuestAllowed = false });
            // This camera does not reveal its hardware address, so it cannot be matched as the
            // target camera.
            var stranger = StartCamera(new CameraOptions { ShowsHardwareAddress = false });

            Assert.Equal(Resources.err_userAuthFailed, FailureOf(() => Connect(camera, password: "wrong")));
            Assert.Equal(Resources.err_canNotConnectGuestUser, FailureOf(() => Connect(camera, user: "", password: "", isGuest: true)));
            Assert.Equal(Resources.err_notConnectTargetCamera, FailureOf(() => Connect(stranger)));
            // Once the server is disposed, nothing answers at its port, and the same attempt turns
            // into the could-not-connect message.
            stranger.Dispose();
            Assert.Equal(Resources.err_couldNotConnectCamera, FailureOf(() => Connect(stranger)));
        }

        [Fact]
        public void SearchListsTheSupportedCameraAndReturnsItsAddress()
        {
            // The address is written with dashes and lower case, and the dialog is expected to
            // return it as 001A2B000003, with the separators dropped and the letters in upper
            // case.
            var supported = StartCamera(new CameraOptions { MacAddress = "00-1a-2b-00-00-03", Model = "Selnevel CR-N300" });
            var other = StartCamera(new CameraOptions { MacAddress = "00-1a-2b-00-00-04", Model = "XX-100" });
            // Create, called next, takes the hosts to probe from this comma-separated list of
            // host:port pairs; the XX-100 camera at the second address must not appear in the
            // result.
            Environment.SetEnvironmentVariable(DiscoveryStoreFactory.HostsVariable, $"127.0.0.1:{supported.Port},127.0.0.1:{other.Port}");
            var dialog = new FindCameraDialogViewModel(DiscoveryStoreFactory.Create(), _store);
            IDialogResult result = null;
            dialog.RequestClose += r => result = r;

            dialog.OnDialogOpened(new DialogParameters());
            // The search counts as finished once a camera is listed and the search button is
            // enabled again.
            Eventually.Until(() => dialog.CameraList.Any() && dialog.CanReSearchClick, "the search result");
            dialog.SelectedCamera = Assert.Single(dialog.CameraList);
            dialog.OnOkButtonClicked.Execute();
            dialog.OnDialogClosed();

            Assert.Equal(("001A2B000003", "CR-N300"), (dialog.SelectedCamera.MacAddress, dialog.SelectedCamera.ModelName));
            Assert.Equal(ButtonResult.OK, result.Result);
            // The dialog returns the chosen camera's IP address under SelectedItem, not its MAC
            // address.
            Assert.Equal("127.0.0.1", result.Parameters.GetValue<string>("SelectedItem"));
        }

        [Fact]
        public void EditReplacesTheEntryOnlyForTheSameCamera()
        {
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:05" });
            var other = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:06" });
            // The entry gets camera count 2, which both edits below carry.
            Connect(camera, count: 2);

            // The MAC address and the port belong to the same camera, so the entry is replaced in
            // place: it keeps count 2 and takes the new name and RTSP port 8554.
            _store.Dispatch(new EditDialogConnectButtonClickedAction
            {
                CameraName = "Renamed", IPv4Address = "127.0.0.1", Port = (uint)camera.Port, RTSPportNo = 8554,
                UserName = "root", Password = "camera", MacAddress = "00:1A:2B:00:00:05", CameraCount = 2,
            });
            Eventually.Until(() => _store.GetState().ApplicationState.CameraList.Entity.Single().CameraName == "Renamed", "the edit");
            Assert.Equal((2, 8554u), (_store.GetState().ApplicationState.CameraList.Entity.Single().CameraCount,
                                      _store.GetState().ApplicationState.CameraList.Entity.Single().RTSPPortNo));

            // The MAC address is unchanged, but the port belongs to the camera with MAC ...06, so
            // the edit is refused and the entry keeps the name Renamed.
            _store.Dispatch(new EditDialogConnectButtonClickedAction
            {
                CameraName = "Elsewhere", IPv4Address = "127.0.0.1", Port = (uint)other.Port,
                UserName = "root", Password = "camera", MacAddress = "00:1A:2B:00:00:05", CameraCount = 2,
            });
            // The refusal arrives later as a message, so the test waits for one before comparing
            // its sentence.
            Eventually.Until(() => _store.GetState().ApplicationState.Message.Entity != null, "the refusal");
            Assert.Equal(Resources.err_notEditedCamera, _store.GetState().ApplicationState.Message.Entity.Sentence);
            Assert.Equal("Renamed", _store.GetState().ApplicationState.CameraList.Entity.Single().CameraName);
        }

        [Fact]
        public void RestoreConnectsReachableCamerasAndDropsUnsupportedOnes()
        {
            var reachable = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:07" });
            var unsupported = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:08", Model = "XX-100" });
            var unreachablePort = CameraStandIn.CameraStandIn.FreePort();
            // The supported list holds the single prefix CR-, and against it the XX-100 camera
            // below is dropped.
            _store.Dispatch(new ApplicationConfigRestoredAction { SupportCameraList = { { "CR-", "/rtpstream/config" } } });
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:07", CameraName = "cam07", HostName = "127.0.0.1", PortNo = (uint)reachable.Port, UserName = "root", Password = "camera", CameraCount = 1 });
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:08", CameraName = "cam08", HostName = "127.0.0.1", PortNo = (uint)unsupported.Port, UserName = "root", Password = "camera", CameraCount = 2 });
            // No camera was started on this free port, so this saved entry cannot connect.
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:09", CameraName = "cam09", HostName = "127.0.0.1", PortNo = (uint)unreachablePort, UserName = "root", Password = "camera", CameraCount = 3 });
            _store.Dispatch(new CameraListUpdateAction());

            var restored = RestoreSavedCameras();

            Eventually.Until(() => restored.GetState().ApplicationState.CameraList.Entity.All(c => c.State != CameraState.Initial)
                                   && restored.GetState().ApplicationState.CameraList.Entity.Count == 2, "every restore result");
            var cameras = restored.GetState().ApplicationState.CameraList.Entity;
            // Traced: count 1 connects and becomes Connectable, count 2 answers as XX-100 and is
            // dropped, and count 3 finds nobody and stays listed as Unconnectable, in the saved
            // order.
            Assert.Equal(new[] { (1, CameraState.Connectable), (3, CameraState.Unconnectable) }, cameras.Select(c => (c.CameraCount, c.State)));
            // Each saved key is removed from the shared factory, including the dropped camera's.
            new[] { "00:1A:2B:00:00:071", "00:1A:2B:00:00:082", "00:1A:2B:00:00:093" }.ToList().ForEach(CameraProtocolFactory.Instance.RemoveCameraProtocol);
        }

        [Fact]
        public void RestoreResultIsDroppedWhenTheCameraWasEditedMeanwhile()
        {
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:0E" });
            _store.Dispatch(new ApplicationConfigRestoredAction { SupportCameraList = { { "CR-", "/rtpstream/config" } } });
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:0E", CameraName = "cam0E", HostName = "127.0.0.1", PortNo = (uint)camera.Port, UserName = "root", Password = "camera", CameraCount = 1 });
            _store.Dispatch(new CameraListUpdateAction());
            var restored = RestoreSavedCameras();
            // This is the protocol before the restore connects; a different object under the same
            // key shows that the restore has made its connection.
            var loaded = CameraProtocolFactory.Instance.GetCameraProtocol("00:1A:2B:00:00:0E1");

            // The edit lands while the restore still waits for the camera.
            restored.Dispatch(new EditedCameraInfomationAction
            {
                CameraName = "Edited", HostName = "127.0.0.1", PortNo = (uint)camera.Port, UserName = "root", Password = "camera", IsGuest = true,
                MacAddress = "00:1A:2B:00:00:0E", EditedMacAddress = "00:1A:2B:00:00:0E", CameraCount = 1,
            });
            Eventually.Until(() => CameraProtocolFactory.Instance.GetCameraProtocol("00:1A:2B:00:00:0E1") != loaded, "the restore's connection");
            // The pause gives the restore's result time to reach the store, so the checks below
            // show whether it overwrote the edit.
            System.Threading.Thread.Sleep(300);

            var edited = restored.GetState().ApplicationState.CameraList.Entity.Single();
            // The name and guest flag from the edit survive, so the restore's result for this
            // camera was dropped.
            Assert.Equal(("Edited", true), (edited.CameraName, edited.IsGuest));
            CameraProtocolFactory.Instance.RemoveCameraProtocol("00:1A:2B:00:00:0E1");
        }

        [Fact]
        public void DeleteDropsTheCameraAndItsProtocol()
        {
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:0A" });
            Connect(camera);

            _store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = "00:1A:2B:00:00:0A", CameraCount = 1 });

            // The delete is expected to take effect within Dispatch: the entry and the protocol
            // under ...0A1 are gone without any waiting.
            Assert.Empty(_store.GetState().ApplicationState.CameraList.Entity);
            Assert.False(CameraProtocolFactory.Instance.ExistsCameraProtocol("00:1A:2B:00:00:0A1"));
        }

        [Fact]
        public void ControlRightsThatDifferAtTheCameraUpdateTheEntry()
        {
            // The camera itself refuses control, whatever the actions below claim.
            var camera = StartCamera(new CameraOptions { MacAddress = "00:1A:2B:00:00:0B", IsControlEnabled = false });
            Connect(camera);

            // Two checks overlap, the first as a guest and the second as the user.
            foreach (var isGuest in new[] { true, false })
            {
                // Both actions claim that control and video are enabled, but the expected entry
                // follows the camera's answers.
                _store.Dispatch(new CameraControlAuthorityAction
                {
                    UserName = "root", Password = "camera", IsGuest = isGuest, MacAddress = "00:1A:2B:00:00:0B", CameraCount = 1, IsControlEnabled = true, IsVideoEnabled = true,
                });
            }

            // They are answered one after the other, and the protocol keeps its own guest setting.
            Eventually.Until(() => !_store.GetState().ApplicationState.CameraList.Entity.Single().IsControlEnabled
                                   && _store.GetState().ApplicationState.CameraList.Entity.Single().IsVideoEnabled, "the rights");
            // The pause lets the second answer land too, so the entry is checked after both
            // answers.
            System.Threading.Thread.Sleep(300);
            var entry = _store.GetState().ApplicationState.CameraList.Entity.Single();
            // Control is false as the camera reports and video is true, and the protocol's IsGuest
            // stays false even though the first check ran as a guest.
            Assert.Equal((false, true, false), (entry.IsControlEnabled, entry.IsVideoEnabled, CameraProtocolFactory.Instance.GetCameraProtocol("00:1A:2B:00:00:0B1").IsGuest));
            CameraProtocolFactory.Instance.RemoveCameraProtocol("00:1A:2B:00:00:0B1");
        }

        [Fact]
        public void SettingsPageOpensTheCamerasAddressOnly()
        {
            // No camera servers are started, because opening a settings page only needs the
            // entries and is recorded by _process.
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:0C", HostName = "127.0.0.1", PortNo = 8080, CameraCount = 1 });
            _store.Dispatch(new CameraConnectedAction { MacAddress = "00:1A:2B:00:00:0D", HostName = "127.0.0.1", PortNo = 8443, IsSsl = true, CameraCount = 2 });

            _store.Dispatch(new SettingPageLinkClickedAction { MacAddress = "00:1A:2B:00:00:0C" });
            _store.Dispatch(new SettingPageLinkClickedAction { MacAddress = "00:1A:2B:00:00:0D" });
            // An address with no entry opens nothing.
            _store.Dispatch(new SettingPageLinkClickedAction { MacAddress = "00:1A:2B:00:00:FF" });

            // Each URL is the scheme chosen by IsSsl, followed by host and port and no path.
            Assert.Equal(new[] { "http://127.0.0.1:8080", "https://127.0.0.1:8443" }, _process.Started);
        }
    }
}
