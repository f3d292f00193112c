/*
 * Checks that the camera list and application config survive a save and a load by a fresh store. A
 * camera is put into one store and saved by dispatching CameraListUpdateAction or
 * MainWindowClosingAction, and the JSON file under the test data root is read back. A second store
 * then loads that file through MainWindowLoadedAction. RecordingProcess lets stores be built
 * without starting real processes.
 */
using System.IO;
using System.Linq;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using Xunit;

namespace WebCamDriver.Tests
{
    public class FileJobTests
    {
        [Fact]
        public void CameraListAndConfigAreSavedOnUpdateAndRestoredOnLoad()
        {
            var store = StandInTestBase.CreateStore();
            store.Dispatch(new ApplicationConfigRestoredAction
            {
                SupportCameraList = { { "CR-", "/rtpstream/config" }, { "VB-", "/stream/" } },
                BoundaryOfSpeedAndSlow = { { "5994", 50 } },
            });
            store.Dispatch(new CameraConnectedAction
            {
                CameraName = "Hall", HostName = "127.0.0.1", ModelName = "CR-N500", MacAddress = "00:1A:2B:3C:4D:01",
                FirmVersion = "1.0", PortNo = 8080, RTSPportNo = 8554, UserName = "operator", Password = "s3cret!", CameraCount = 2,
            });

            store.Dispatch(new CameraListUpdateAction());

            // Single demands exactly one camera-list file anywhere under the data root, so a
            // second saved file fails the test.
            var saved = File.ReadAllText(Directory.GetFiles(TestSetup.DataRoot, "*CameraList.json", SearchOption.AllDirectories).Single());
            Assert.Contains("Hall", saved);
            // Credentials and the MAC address must not appear as plain text in the saved file, yet
            // they must come back intact when the second store loads it.
            Assert.DoesNotContain("s3cret!", saved);
            Assert.DoesNotContain("operator", saved);
            Assert.DoesNotContain("00:1A:2B:3C:4D:01", saved);

            var restored = StandInTestBase.CreateStore();
            restored.Dispatch(new MainWindowLoadedAction());

            var application = restored.GetState().ApplicationState;
            var camera = Assert.Single(application.CameraList.Entity);
            Assert.Equal(("Hall", "127.0.0.1", "CR-N500", "00:1A:2B:3C:4D:01", "operator", "s3cret!", 8080u, 8554u, 2),
                         (camera.CameraName, camera.HostName, camera.ModelName, camera.MacAddress, camera.UserName, camera.Password, camera.PortNo, camera.RTSPPortNo, camera.CameraCount));
            Assert.Equal("/stream/", application.SupportCameraList.Entity["VB-"]);
            Assert.Equal(50, application.BoundaryOfSpeedAndSlow.Entity["5994"]);
            // The protocol is looked up by the MAC address with the camera count 2 appended.
            // Removing it afterwards keeps the shared factory instance from carrying it into other
            // tests.
            Assert.True(CameraProtocolFactory.Instance.ExistsCameraProtocol("00:1A:2B:3C:4D:012"));
            CameraProtocolFactory.Instance.RemoveCameraProtocol("00:1A:2B:3C:4D:012");
        }

        [Fact]
        public void ClosingTheWindowSavesTheCameraListWithoutClearingIt()
        {
            var store = StandInTestBase.CreateStore();
            store.Dispatch(new CameraConnectedAction { CameraName = "Door", HostName = "127.0.0.1", MacAddress = "00:1A:2B:3C:4D:02", UserName = "u", Password = "p", CameraCount = 1 });

            store.Dispatch(new MainWindowClosingAction());

            var saved = File.ReadAllText(Directory.GetFiles(TestSetup.DataRoot, "*CameraList.json", SearchOption.AllDirectories).Single());
            Assert.Contains("Door", saved);
            // Saving on close must not empty the list the store holds.
            Assert.Single(store.GetState().ApplicationState.CameraList.Entity);
        }
    }

    /// <summary>
    /// Stands in for the process starter: each URI passed to StartProcess is only appended to
    /// Started, in call order.
    /// </summary>
    public class RecordingProcess : IExecuteProcess
    {
        public System.Collections.Generic.List<string> Started { get; } = new System.Collections.Generic.List<string>();

        public void StartProcess(string uri) => Started.Add(uri);
    }
}
