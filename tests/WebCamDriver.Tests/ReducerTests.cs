/*
 * Checks reducer rules through a store built as the program builds it, dispatching actions
 * straight to the store with no camera involved. AddCamera makes one list entry and its
 * information entry for a fixed MAC address. Tests then add a second entry for the same address or
 * send update actions, and read ApplicationState and InformationState back.
 */
using System.Collections.Generic;
using System.Linq;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using Xunit;

namespace WebCamDriver.Tests
{
    /// <summary>The reducer rules the camera jobs rest on, through the store as the program joins it.</summary>
    public class ReducerTests
    {
        private const string Mac = "00:1A:2B:3C:4D:10";

        /// <summary>
        /// CameraConnectedAction makes the list entry and CameraAddedAction makes the information
        /// entry keyed by MAC address. The count tells apart entries that share the address.
        /// </summary>
        private static void AddCamera(IStore<State> store, int count)
        {
            store.Dispatch(new CameraConnectedAction { MacAddress = Mac, HostName = "127.0.0.1", UserName = "operator", Password = "pw", PortNo = 80, CameraCount = count });
            store.Dispatch(new CameraAddedAction { MacAddress = Mac, CameraName = "cam" + count });
        }

        [Fact]
        public void DeletingOneOfTwoEntriesOfAMacKeepsTheSharedInformation()
        {
            var store = StandInTestBase.CreateStore();
            AddCamera(store, 1);
            // A second entry for the same MAC address, told apart by camera count 3.
            store.Dispatch(new CameraConnectedAction { MacAddress = Mac, HostName = "127.0.0.1", CameraCount = 3 });

            // IsMultipleMacAddress true says another entry still uses the address. Only the
            // count-1 entry goes, and the shared information entry stays.
            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = Mac, CameraCount = 1, IsMultipleMacAddress = true });

            var state = store.GetState();
            Assert.Equal(new[] { 3 }, state.ApplicationState.CameraList.Entity.Select(c => c.CameraCount));
            Assert.Equal(ChangeType.Decreased, state.ApplicationState.CameraList.ChangeType);
            Assert.True(state.InformationState.CameraInformationTable.ContainsKey(Mac));

            // With the last entry gone and IsMultipleMacAddress false, the information entry is
            // removed as well.
            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = Mac, CameraCount = 3, IsMultipleMacAddress = false });

            Assert.Empty(store.GetState().ApplicationState.CameraList.Entity);
            Assert.False(store.GetState().InformationState.CameraInformationTable.ContainsKey(Mac));
        }

        [Fact]
        public void StateAndRightsConfirmationsChangeOnlyTheMatchingEntry()
        {
            var store = StandInTestBase.CreateStore();
            AddCamera(store, 1);
            // The count-2 entry has the same MAC address and host but user viewer.
            store.Dispatch(new CameraConnectedAction { MacAddress = Mac, HostName = "127.0.0.1", UserName = "viewer", Password = "pw", PortNo = 80, CameraCount = 2 });

            // Null credentials match any; another host matches nothing.
            store.Dispatch(new CameraStateConfirmedProtocolAction { IPv4Address = "127.0.0.2", MacAddress = Mac, PortNo = 80, CameraCount = 1, State = CameraState.Standby });
            // This one matches host, MAC, port and count 1, so only the first entry turns
            // Unconnectable and the second stays Connectable.
            store.Dispatch(new CameraStateConfirmedProtocolAction { IPv4Address = "127.0.0.1", MacAddress = Mac, PortNo = 80, CameraCount = 1, State = CameraState.Unconnectable });
            // Rights are matched with the credentials as they are.
            store.Dispatch(new IsControlEnabledConfirmedAction { UserName = "operator", Password = "pw", MacAddress = Mac, CameraCount = 2, IsControlEnabled = false });
            // Viewer with count 2 matches the second entry, which loses control and gains video.
            store.Dispatch(new IsControlEnabledConfirmedAction { UserName = "viewer", Password = "pw", MacAddress = Mac, CameraCount = 2, IsControlEnabled = false, IsVideoEnabled = true });

            var cameras = store.GetState().ApplicationState.CameraList.Entity;
            Assert.Equal((CameraState.Unconnectable, true), (cameras[0].State, cameras[0].IsControlEnabled));
            Assert.Equal((CameraState.Connectable, false, true), (cameras[1].State, cameras[1].IsControlEnabled, cameras[1].IsVideoEnabled));
        }

        [Fact]
        public void InformationActionsLeaveTheApplicationStateAlone()
        {
            var store = StandInTestBase.CreateStore();
            AddCamera(store, 1);
            var application = store.GetState().ApplicationState;

            store.Dispatch(new GainUpdatedAction { MacAddress = Mac, GainValue = 12, GainMaxValue = 48 });

            // Same reference: an information action returns the application state object
            // unchanged.
            Assert.Same(application, store.GetState().ApplicationState);
            var gain = store.GetState().InformationState.CameraInformationTable[Mac].Gain;
            // The gain minimum was not sent and stays 0. IsChanged marks the item this action
            // updated.
            Assert.Equal((12, 0, 48, true), (gain.Entity.GainValue, gain.Entity.GainMinValue, gain.Entity.GainMaxValue, gain.IsChanged));

            store.Dispatch(new ClearScanMinUpdatedAction { MacAddress = Mac, Value = "5994" });
            var information = store.GetState().InformationState.CameraInformationTable[Mac];
            // The next update clears the gain flag, so IsChanged covers only the items of the
            // latest action.
            Assert.Equal((false, true), (information.Gain.IsChanged, information.ClearScanMin.IsChanged));
        }

        [Fact]
        public void PanTiltZoomLimitsKeepTheValueTheCameraReported()
        {
            var store = StandInTestBase.CreateStore();
            AddCamera(store, 1);

            store.Dispatch(new AbstractItemsUpdatedAction
            {
                MacAddress = Mac,
                Items = new Dictionary<AbstractItem, string> { { AbstractItem.ZoomKey, "9000" }, { AbstractItem.MinimumPanKey, "-17000" }, { AbstractItem.PanKey, "-18000" } },
            });
            var information = store.GetState().InformationState.CameraInformationTable[Mac];
            // The sent zoom 9000 is above the current maximum and is held at 7000.
            Assert.Equal(7000, information.Zoom.Entity.Value);
            // Pan: the reported -18000 lies below the new minimum -17000 and is held there, while
            // the maximum stays 18000.
            Assert.Equal((-17000, 18000, -17000), (information.Pan.Entity.Min, information.Pan.Entity.Max, information.Pan.Entity.Value));

            // Moving the other bound keeps a clamped value within both bounds.
            store.Dispatch(new AbstractItemsUpdatedAction
            {
                MacAddress = Mac,
                Items = new Dictionary<AbstractItem, string> { { AbstractItem.MinimumZoomKey, "500" }, { AbstractItem.MaximumPanKey, "17000" } },
            });
            Assert.Equal((7000, -17000), (information.Zoom.Entity.Value, information.Pan.Entity.Value));

            store.Dispatch(new AbstractItemsUpdatedAction { MacAddress = Mac, Items = new Dictionary<AbstractItem, string> { { AbstractItem.MaximumZoomKey, "12000" } } });
            // Raising the zoom maximum to 12000 brings back the reported 9000, so the reducer
            // keeps the camera's value apart from the clamped one.
            Assert.Equal(9000, store.GetState().InformationState.CameraInformationTable[Mac].Zoom.Entity.Value);
            store.Dispatch(new AbstractItemsUpdatedAction { MacAddress = Mac, Items = new Dictionary<AbstractItem, string> { { AbstractItem.MaximumZoomKey, "8000" } } });
            // Lowering the maximum to 8000 clamps that kept 9000 to 8000.
            Assert.Equal(8000, store.GetState().InformationState.CameraInformationTable[Mac].Zoom.Entity.Value);

            // Items that arrive for a camera no longer in the table are dropped.
            store.Dispatch(new AbstractItemsUpdatedAction { MacAddress = "00:1A:2B:3C:4D:FF", Items = new Dictionary<AbstractItem, string> { { AbstractItem.PanKey, "100" } } });
            // No entry is created for the unknown address.
            Assert.False(store.GetState().InformationState.CameraInformationTable.ContainsKey("00:1A:2B:3C:4D:FF"));
        }

        [Fact]
        public void LeavingStandbyOrFailingToFetchResetsTheInformation()
        {
            var store = StandInTestBase.CreateStore();
            AddCamera(store, 1);
            store.Dispatch(new IrisUpdatedAction { MacAddress = Mac, IrisValue = 40, IrisValueList = new List<int> { 10, 40 } });

            // Entering standby leaves the other values as they were.
            store.Dispatch(new StandbyUpdatedAction { MacAddress = Mac, StandbyStatus = Standby.Status.Standby });
            Assert.Equal(40, store.GetState().InformationState.CameraInformationTable[Mac].Iris.Entity.IrisValue);

            store.Dispatch(new StandbyUpdatedAction { MacAddress = Mac, StandbyStatus = Standby.Status.SwitchIdle });
            var information = store.GetState().InformationState.CameraInformationTable[Mac];
            // Switching to idle resets the values, here setting iris back to 0, and records the
            // new status.
            Assert.Equal((0, Standby.Status.SwitchIdle), (information.Iris.Entity.IrisValue, information.Standby.Entity));

            store.Dispatch(new FailedFetchInformtionAction { MacAddress = Mac, CameraCount = 1 });
            // A failed fetch marks the camera Unconnected.
            Assert.Equal(Standby.Status.Unconnected, store.GetState().InformationState.CameraInformationTable[Mac].Standby.Entity);
        }
    }
}
