/*
 * Reduces each dispatched action into a fresh ApplicationState by handing each part of the state
 * to its own reducer method. The camera list, message, supported camera list and speed boundaries
 * are each wrapped in DetectChanged. Each sub-reducer therefore returns either Changed with a
 * ChangeType or Unchanged, so subscribers can tell which part moved. Most camera updates find
 * their target by MAC address plus CameraCount. The clone helpers copy only the matching cameras
 * and return the others by reference.
 */
using System.Collections.Generic;
using System.Linq;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;
using Redux;

namespace WebCamDriver.Models.Reducers
{
    /// <summary>
    /// Its private constructor means Instance is the only instance, and it holds no fields of its
    /// own.
    /// </summary>
    public class ApplicationReducer
    {
        public static ApplicationReducer Instance { get; } = new ApplicationReducer();
        private ApplicationReducer()
        {
        }

        /// <summary>
        /// Runs for every action and returns a new ApplicationState each time. Each sub-reducer
        /// receives the previous slice, so a slice the action doesn't touch is carried forward and
        /// marked Unchanged.
        /// </summary>
        public ApplicationState ReduceApplicationState(ApplicationState state, IAction action)
        {
            // オブジェクト初期化子を使用すると、ステート更新のタイミングでwindowが終了しているものと競合し、
            // Pending済みのステートが正常に更新されず、例外が発生する。
            // そのため、当該アクションを受け取った際には、CameraListの変更のみをして他のステートは変更しない。
            if (action is MainWindowClosingAction)
            {
                // Only CameraList is set here, so the other properties hold whatever a new
                // ApplicationState starts with, not their previous values.
                var newState = new ApplicationState();
                // The cameras are cleared with ChangeType.Initial rather than Decreased.
                newState.CameraList = state.CameraList.Changed(new List<Camera>(), ChangeType.Initial);
                return newState;
            };
            return new ApplicationState
            {
                CameraList = ReduceCameraList(state, action),
                Message = ReduceMessage(state.Message, action),
                SupportCameraList = ReduceSupportCameraList(state.SupportCameraList, action),
                BoundaryOfSpeedAndSlow = ReduceBoundaryOfSpeedAndSlow(state.BoundaryOfSpeedAndSlow, action),
            };
        }

        internal DetectChanged<List<Camera>> ReduceCameraList(ApplicationState currentState, IAction action)
        {
            var current = currentState.CameraList;
            // The switch tests action types in order and the first match wins. Any other action
            // leaves the list marked Unchanged.
            return action switch
            {
                UserProfileRestoredAction a => current.Changed(RestoreCameraList(a), ChangeType.Restored),
                CameraConnectedAction a => current.Changed(AddCamera(current.Entity, a), ChangeType.Increased),
                EditedCameraInfomationAction a => current.Changed(UpdateCamera(current.Entity, a), ChangeType.ValueChanged),
                DeleteCameraButtonClickedAction a => current.Changed(DeleteCameraByCameraCount(current.Entity, a.CameraCount), ChangeType.Decreased),
                CameraStateConfirmedAction a => current.Changed(UpdateCameraState(current.Entity, a), ChangeType.ValueChanged),
                CameraStateConfirmedProtocolAction a => current.Changed(UpdateCameraStateProtocol(current.Entity, a), ChangeType.ValueChanged),
                IsControlEnabledConfirmedAction a => current.Changed(UpdateIsControlEnabled(current.Entity, a), ChangeType.ValueChanged),
                _ => current.Unchanged()
            };
        }

        private List<Camera> RestoreCameraList(UserProfileRestoredAction action)
        {
            // The restored list becomes the state as it is, with no merge with the cameras already
            // held.
            return action.CameraList;
        }

        private List<Camera> AddCamera(List<Camera> current, CameraConnectedAction action)
        {
            // A newly connected camera always starts in the Connectable state.
            var connectedCamera = new Camera
            {
                MacAddress = action.MacAddress,
                State = CameraState.Connectable,
                HostName = action.HostName,
                ModelName = action.ModelName,
                CameraName = action.CameraName,
                FirmVersion = action.FirmVersion,
                IsSsl = action.IsSsl,
                IsIPv6 = action.IsIPv6,
                IPv6Address = action.IPv6Address,
                PortNo = action.PortNo,
                RTSPPortNo = action.RTSPportNo,
                UserName = action.UserName,
                Password = action.Password,
                IsGuest = action.IsGuest,
                CameraCount = action.CameraCount
            };
            // Appends to the list held by the current state and returns that same object. The
            // other helpers build a new list with ToList instead.
            current.Add(connectedCamera);

            return current;
        }

        private List<Camera> UpdateCamera(List<Camera> current, EditedCameraInfomationAction action)
        {
            return current.Select(c =>
            {
                // The camera is found by its MAC address before the edit plus its CameraCount. The
                // replacement takes the possibly changed MAC address from the action but keeps the
                // original CameraCount, and its State goes back to Connectable.
                return (c.MacAddress == action.EditedMacAddress && c.CameraCount == action.CameraCount) ?
                        new Camera
                        {
                            CameraName = action.CameraName,
                            FirmVersion = action.FirmVersion,
                            HostName = action.HostName,
                            IPv6Address = action.IPv6Address,
                            IsSsl = action.IsSsl,
                            MacAddress = action.MacAddress,
                            ModelName = action.ModelName,
                            Password = action.Password,
                            PortNo = action.PortNo,
                            RTSPPortNo = action.RTSPportNo,
                            UserName = action.UserName,
                            State = CameraState.Connectable,
                            IsGuest = action.IsGuest,
                            CameraCount = c.CameraCount,
                        } : c;
            }).ToList();
        }

        private List<Camera> DeleteCameraByCameraCount(List<Camera> current, int cameraCount)
        {
            // Removes every camera with that CameraCount. If none matches, the copied list has the
            // same contents but is still reported as Decreased.
            return current
                .Where(c => c.CameraCount != cameraCount)
                .ToList();
        }

        private List<Camera> UpdateCameraState(List<Camera> current, CameraStateConfirmedAction action)
        {
            // Only the camera matching both MAC address and CameraCount gets the new state. The
            // result is a new list that shares the untouched Camera objects.
            return current.Select(c => CloneWithState(c.MacAddress == action.MacAddress && c.CameraCount == action.CameraCount, c, action.State)).ToList();
        }

        private List<Camera> UpdateCameraStateProtocol(List<Camera> current, CameraStateConfirmedProtocolAction action)
        {
            return current.Select(c =>
            {
                // A null UserName or Password in the action acts as a wildcard for that field, and
                // every other field must match exactly. The camera's HostName is compared with the
                // action's IPv4Address. For example, an action with UserName null and Password "p"
                // matches a camera with any user name whose password is "p", as long as the other
                // fields agree.
                var isMatch = (action.UserName == null || c.UserName == action.UserName)
                            && (action.Password == null || c.Password == action.Password)
                            && c.IsSsl == action.IsSsl
                            && c.PortNo == action.PortNo
                            && c.IsGuest == action.IsGuest
                            && c.HostName == action.IPv4Address
                            && c.MacAddress == action.MacAddress
                            && c.CameraCount == action.CameraCount;
                return CloneWithState(isMatch, c, action.State);
            }).ToList();
        }

        private List<Camera> UpdateIsControlEnabled(List<Camera> current, IsControlEnabledConfirmedAction action)
        {
            return current.Select(c =>
            {
                // Unlike the protocol check, the credentials here must match exactly, so a null in
                // the action matches only a camera whose field is also null.
                var isMatch = c.UserName == action.UserName
                           && c.Password == action.Password
                           && c.MacAddress == action.MacAddress
                           && c.CameraCount == action.CameraCount;
                return CloneWithEnabled(isMatch, c, action.IsControlEnabled, action.IsVideoEnabled);
            }).ToList();
        }

        private DetectChanged<Message> ReduceMessage(DetectChanged<Message> state, IAction action)
        {
            // Failures and confirmed results both overwrite the single current message, so the
            // latest one replaces any earlier one.
            return action switch
            {
                OnFailureAction a => state.Changed(a.Message, ChangeType.ValueChanged),
                OnConfirmedResultAction a => state.Changed(a.Message, ChangeType.ValueChanged),
                _ => state.Unchanged()
            };
        }

        private DetectChanged<Dictionary<string, string>> ReduceSupportCameraList(DetectChanged<Dictionary<string, string>> state, IAction action)
        {
            // Compared by reference: restoring the same dictionary instance counts as Unchanged. A
            // different instance counts as ValueChanged even if its entries are identical.
            return action switch
            {
                ApplicationConfigRestoredAction a => ReferenceEquals(a.SupportCameraList, state.Entity) ?
                                                                state.Unchanged() : state.Changed(a.SupportCameraList, ChangeType.ValueChanged),
                _ => state.Unchanged()
            };
        }

        private DetectChanged<Dictionary<string, int>> ReduceBoundaryOfSpeedAndSlow(DetectChanged<Dictionary<string, int>> state, IAction action)
        {
            // Uses the same reference check as the supported camera list and is driven by the same
            // restore action.
            return action switch
            {
                ApplicationConfigRestoredAction a => ReferenceEquals(a.BoundaryOfSpeedAndSlow, state.Entity) ?
                                                                state.Unchanged() : state.Changed(a.BoundaryOfSpeedAndSlow, ChangeType.ValueChanged),
                _ => state.Unchanged()
            };
        }

        /// <summary>
        /// The new state is set on the result of Clone rather than on src. Non-matching cameras are
        /// returned as the same object.
        /// </summary>
        internal static Camera CloneWithState(bool isMatch, Camera src, CameraState state)
        {
            if (isMatch)
            {
                var camera = src.Clone();
                camera.State = state;
                return camera;
            }
            return src;
        }

        /// <summary>
        /// Both flags are set together from one action, so control and video enablement always
        /// change as a pair.
        /// </summary>
        internal static Camera CloneWithEnabled(bool isMatch, Camera src, bool isControlEnabled, bool isVideoEnabled)
        {
            if (isMatch)
            {
                var camera = src.Clone();
                camera.IsControlEnabled = isControlEnabled;
                camera.IsVideoEnabled = isVideoEnabled;
                return camera;
            }
            return src;
        }
    }
}
