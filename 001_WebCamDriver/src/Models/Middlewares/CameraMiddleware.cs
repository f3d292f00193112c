/*
 * Redux middleware that turns user and restore actions into camera network calls, and turns their
 * outcomes into result actions. ManageConnect handles connect, edit, restore, permission-check and
 * delete actions. ExecuteCommand turns each pan, tilt, zoom and exposure change into a query. Both
 * find a camera's protocol in the factory under a key made of the MAC address followed by the
 * camera count. Network work runs in async void helpers that return at their first await and
 * dispatch a result later: mostly through next, which skips this middleware's own switch, and for
 * restored cameras through the store.
 */
using NLog;
using Prism.Ioc;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;

using MsgRes = WebCamDriver.Properties.Resources;

namespace WebCamDriver.Models.Middlewares
{
    public class CameraMiddleware
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Source of every protocol used here; both pipelines see the same registrations through
        /// it.
        /// </summary>
        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>Lets one rights check at a time lend its credentials to a protocol.</summary>
        private readonly SemaphoreSlim _camConSemaphore = new SemaphoreSlim(1, 1);

        public CameraMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// Connect-type actions are consumed: their case returns the action without calling next.
        /// Later middleware and reducers therefore never see the click itself, only the result
        /// action dispatched once the attempt finishes. Delete actions are forwarded after their
        /// protocol is dropped, and every other action passes through untouched.
        /// </summary>
        public Func<Dispatcher, Dispatcher> ManageConnect(IStore<State> store)
        {
            return (next) =>
            {
                return new Dispatcher((action) =>
                {
                    switch (action)
                    {
                        case ConnectButtonClickedAction connectButtonClickedAction:
                            // Starts the attempt without waiting, so this dispatch returns while
                            // the connection is still in progress.
                            TryConnect(
                                next,
                                connectButtonClickedAction.CameraName,
                                connectButtonClickedAction.IPv4Address,
                                connectButtonClickedAction.UserName,
                                connectButtonClickedAction.Password,
                                connectButtonClickedAction.IsSSL,
                                connectButtonClickedAction.Port,
                                connectButtonClickedAction.RTSPportNo,
                                connectButtonClickedAction.IsGuest,
                                connectButtonClickedAction.CameraCount);
                            return action;
                        case EditDialogConnectButtonClickedAction editDialogConnectButtonClickedAction:
                            TryConnectEditedCamera(
                                next,
                                editDialogConnectButtonClickedAction.CameraName,
                                editDialogConnectButtonClickedAction.IPv4Address,
                                editDialogConnectButtonClickedAction.UserName,
                                editDialogConnectButtonClickedAction.Password,
                                editDialogConnectButtonClickedAction.IsSSL,
                                editDialogConnectButtonClickedAction.Port,
                                editDialogConnectButtonClickedAction.RTSPportNo,
                                editDialogConnectButtonClickedAction.IsGuest,
                                editDialogConnectButtonClickedAction.MacAddress,
                                editDialogConnectButtonClickedAction.CameraCount);
                            return action;
                        case RestoreCameraConnectAction restoreCameraConnectAction:
                            // The supported-model list is read from the state now, at dispatch
                            // time, and that same list is used when the reply arrives.
                            TryConnectInitialCamera(
                                store,
                                restoreCameraConnectAction.CameraName,
                                restoreCameraConnectAction.IPv4Address,
                                restoreCameraConnectAction.UserName,
                                restoreCameraConnectAction.Password,
                                restoreCameraConnectAction.IsSSL,
                                restoreCameraConnectAction.Port,
                                restoreCameraConnectAction.RTSPportNo,
                                restoreCameraConnectAction.IsGuest,
                                restoreCameraConnectAction.MacAddress,
                                restoreCameraConnectAction.CameraCount,
                                store.GetState().ApplicationState.SupportCameraList.Entity);
                            return action;
                        case CameraControlAuthorityAction camConAction:
                            // Runs the permission check on an already registered protocol; any
                            // resulting action goes to next.
                            TryConnectCamConAction(
                                next,
                                camConAction.UserName,
                                camConAction.Password,
                                camConAction.MacAddress,
                                camConAction.CameraCount,
                                camConAction.IsGuest,
                                camConAction.IsControlEnabled,
                                camConAction.IsVideoEnabled);
                            return action;
                        case DeleteCameraButtonClickedAction deleteCameraButtonClickedAction:
                            {
                                // Only single-entry deletes close a protocol here; with
                                // IsMultipleMacAddress set, the action is just forwarded.
                                if (!deleteCameraButtonClickedAction.IsMultipleMacAddress)
                                {
                                    // Key example: MacAddress "AA" with CameraCount 2 gives "AA2".
                                    // Every lookup in this class builds its key the same way.
                                    var protocol = _cameraProtocolFactory.GetCameraProtocol($"{deleteCameraButtonClickedAction.MacAddress}{deleteCameraButtonClickedAction.CameraCount}");
                                    if (protocol != null)
                                    {
                                        // The protocol is removed from the factory before its
                                        // session is closed, so lookups made after this line no
                                        // longer get a protocol that is shutting down.
                                        _cameraProtocolFactory.RemoveCameraProtocol($"{deleteCameraButtonClickedAction.MacAddress}{deleteCameraButtonClickedAction.CameraCount}");
                                        // CloseSession is not awaited, so forwarding the delete
                                        // does not wait for the camera to answer.
                                        CloseSession(protocol);
                                    }
                                }
                                // Break leads to the shared next(action) below, so the delete
                                // still reaches reducers after its protocol is gone.
                                break;
                            }
                        default:
                            break;
                    };
                    return next(action);
                });
            }; ;
        }

        /// <summary>
        /// Each control action sends one query to its camera's protocol and is then forwarded, so
        /// reducers still receive the new value. The query is sent without waiting for the camera.
        /// Every other action is forwarded unchanged.
        /// </summary>
        public Func<Dispatcher, Dispatcher> ExecuteCommand(IStore<State> store)
        {
            return (next) =>
            {
                return new Dispatcher((action) =>
                {
                    switch (action)
                    {
                        case PanValueChangedAction panValueChangedAction:
                            {
                                // A protocol must already be registered under this key, because
                                // its query builder is called at once.
                                var protocol = MacAddressToProtocol($"{panValueChangedAction.MacAddress}{panValueChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateControlPanQuery(panValueChangedAction.Value));
                                return next(action);
                            }
                        case TiltValueChangedAction tiltValueChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{tiltValueChangedAction.MacAddress}{tiltValueChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateControlTiltQuery(tiltValueChangedAction.Value));
                                return next(action);
                            }
                        case ZoomValueChangedAction zoomValueChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{zoomValueChangedAction.MacAddress}{zoomValueChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateControlZoomQuery(zoomValueChangedAction.Value));
                                return next(action);
                            }
                        case ExposureShutterSpeedChangedAction exposureShutterSpeedChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{exposureShutterSpeedChangedAction.MacAddress}{exposureShutterSpeedChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureShutterSpeedQuery(exposureShutterSpeedChangedAction.ShutterSpeedValue));
                                return next(action);
                            }
                        case ColorTemperatureChangedAction colorTemperatureChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{colorTemperatureChangedAction.MacAddress}{colorTemperatureChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeColorTemperatureQuery(colorTemperatureChangedAction.Value));
                                return next(action);
                            }

                        case GainChangedAction gainChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{gainChangedAction.MacAddress}{gainChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureGainQuery(gainChangedAction.GainValue));
                                return next(action);
                            }

                        case CompensationChangedAction compensationChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{compensationChangedAction.MacAddress}{compensationChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureCompensationQuery(compensationChangedAction.ExposureCompensationValue));
                                return next(action);
                            }

                        case IrisChangedAction irisChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{irisChangedAction.MacAddress}{irisChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureIrisQuery(irisChangedAction.IrisValue));
                                return next(action);
                            }

                        case PhotometryChangedAction photometryChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{photometryChangedAction.MacAddress}{photometryChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangePhotometryQuery(photometryChangedAction.Value));
                                return next(action);
                            }

                        case WhiteBaranceModeChangedAction whiteBaranceModeChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{whiteBaranceModeChangedAction.MacAddress}{whiteBaranceModeChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeWhiteBaranceQuery(whiteBaranceModeChangedAction.Value));
                                return next(action);
                            }

                        case GainModeChangedAction gainModeChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{gainModeChangedAction.MacAddress}{gainModeChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureGainModeQuery(gainModeChangedAction.Mode));
                                return next(action);
                            }

                        case IrisModeChangedAction irisModeChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{irisModeChangedAction.MacAddress}{irisModeChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureIrisModeQuery(irisModeChangedAction.Mode));
                                return next(action);
                            }

                        case ExposureShutterSpeedModeChangedAction exposureShutterSpeedModeChangedAction:
                            {
                                var protocol = MacAddressToProtocol($"{exposureShutterSpeedModeChangedAction.MacAddress}{exposureShutterSpeedModeChangedAction.CameraCount}");
                                ExecuteCommand(protocol, protocol.CreateChangeExposureShutterSpeedModeQuery(exposureShutterSpeedModeChangedAction.Mode));
                                return next(action);
                            }

                        default:
                            return next(action);
                    }
                });
            };
        }

        /// <summary>
        /// Looks up by a ready-made key; callers append the camera count to the MAC address
        /// themselves.
        /// </summary>
        internal CameraProtocol MacAddressToProtocol(string macAddressAndCount)
            => _cameraProtocolFactory.GetCameraProtocol(macAddressAndCount);
        #region TryConnect

        /// <summary>
        /// Fire-and-forget connect for a camera being added. The result goes to next, the
        /// dispatcher after this middleware, so ManageConnect does not see it again.
        /// </summary>
        private async void TryConnect(
            Dispatcher next,
            string name,
            string host,
            string user,
            string pass,
            bool isSsl,
            uint port,
            uint rtspPort,
            bool isGuest,
            int cameraCount)
        {
            // The name and RTSP port are not sent to the factory; they are only copied into the
            // result action.
            var connectResult = await _cameraProtocolFactory.CreateCameraProtocol(host, user, pass, isSsl, port, isGuest, cameraCount);
            next(CreateConnectedResultActionByAddedCamera(name, host, user, pass, isGuest, rtspPort,cameraCount, connectResult.IsSuccess, connectResult.Protocol, connectResult.ConnectError));
        }

        /// <summary>
        /// On success, the model, firmware, MAC address, IPv6 details, SSL flag and port come from
        /// the connected protocol, not from the input. The name, host, credentials, guest flag,
        /// RTSP port and count come from the input. On failure the protocol is not read, and the
        /// error kind is turned into a message.
        /// </summary>
        private IAction CreateConnectedResultActionByAddedCamera(
            string name,
            string host,
            string user,
            string pass,
            bool isGuest,
            uint rtspPort,
            int cameraCount,
            bool isSuccess,
            CameraProtocol protocol,
            ConnectError error)
        {
            if (isSuccess)
            {
                return new CameraConnectedAction
                {
                    CameraName = name,
                    HostName = host,
                    ModelName = protocol.ModelName,
                    FirmVersion = protocol.FirmwareVersion,
                    MacAddress = protocol.MacAddress,
                    IsIPv6 = protocol.IsIPv6,
                    IPv6Address = protocol.IpAddressV6,
                    IsSsl = protocol.IsSsl,
                    PortNo = protocol.PortNo,
                    RTSPportNo = rtspPort,
                    UserName = user,
                    Password = pass,
                    IsGuest = isGuest,
                    CameraCount = cameraCount
                };
            }

            return CreateConnectErrorAction(error);
        }

        /// <summary>
        /// Works like TryConnect, but the result also depends on whether the camera reached is the
        /// one being edited.
        /// </summary>
        private async void TryConnectEditedCamera(Dispatcher next, string name, string host, string user, string pass, bool isSsl, uint port, uint rtspPort, bool isGuest, string macAddress, int cameraCount)
        {
            var connectResult = await _cameraProtocolFactory.CreateCameraProtocol(host, user, pass, isSsl, port, isGuest, cameraCount);
            next(CreateConnectedResultActionByEditedCamera(name, host, user, pass, isGuest, rtspPort, macAddress, cameraCount, connectResult.IsSuccess, connectResult.Protocol, connectResult.ConnectError));
        }

        private IAction CreateConnectedResultActionByEditedCamera(
            string name,
            string host,
            string user,
            string pass,
            bool isGuest,
            uint rtspPort,
            string macAddress,
            int cameraCount,
            bool isSuccess,
            CameraProtocol protocol,
            ConnectError error)
        {
            // Success counts only when the reached camera reports the MAC address of the entry
            // being edited. EditedMacAddress carries the MAC address the edit started from.
            if (isSuccess && protocol.MacAddress == macAddress)
            {
                return new EditedCameraInfomationAction
                {
                    CameraName = name,
                    HostName = host,
                    ModelName = protocol.ModelName,
                    FirmVersion = protocol.FirmwareVersion,
                    MacAddress = protocol.MacAddress,
                    IsIPv6 = protocol.IsIPv6,
                    IPv6Address = protocol.IpAddressV6,
                    IsSsl = protocol.IsSsl,
                    PortNo = protocol.PortNo,
                    RTSPportNo = rtspPort,
                    UserName = user,
                    Password = pass,
                    IsGuest = isGuest,
                    EditedMacAddress = macAddress,
                    CameraCount = cameraCount
                };
            }

            // A successful connection to a different device is rejected with its own message, so
            // the saved entry is not moved onto another camera.
            if (isSuccess && protocol.MacAddress != macAddress)
            {
                return CreateOnFailureAction(MsgRes.err_notEditedCamera);
            }

            // Reached only on failure; the error kind picks the message.
            return CreateConnectErrorAction(error);
        }

        /// <summary>
        /// The result is dispatched only if the saved entry, as the store holds it when the reply
        /// arrives, still matches the settings tried, so a reply that arrives after the user has
        /// edited or deleted the camera is dropped. It is dispatched through the store, so that a
        /// delete also closes the camera's protocol here.
        /// </summary>
        private async void TryConnectInitialCamera(
            IStore<State> store,
            string name,
            string host,
            string user,
            string pass,
            bool isSsl,
            uint port,
            uint rtspPort,
            bool isGuest,
            string macAddress,
            int cameraCount,
            Dictionary<string, string> supportCameraList)
        {
            var connectResult = await _cameraProtocolFactory.CreateCameraProtocol(host, user, pass, isSsl, port, isGuest, cameraCount);

            // SingleOrDefault expects at most one saved entry per MAC address and camera count;
            // two matches would throw.
            var camera = store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == macAddress && c.CameraCount == cameraCount);
            // Host, credentials, SSL flag, port and guest flag must all still equal the values
            // tried. A changed name or RTSP port does not cause the result to be dropped.
            if (camera != null && camera.HostName == host && camera.UserName == user && camera.Password == pass && camera.IsSsl == isSsl && camera.PortNo == port && camera.IsGuest == isGuest)
                store.Dispatch(CreateConnectedResultActionByInitialCamera(name, host, user, pass, isGuest, rtspPort, macAddress, cameraCount, isSsl, port, connectResult.IsSuccess, connectResult.Protocol, connectResult.ConnectError, supportCameraList));
        }

        /// <summary>
        /// Decides what a restored camera's reconnect turns into: a reported entry, a delete, or an
        /// Unconnectable state.
        /// </summary>
        private IAction CreateConnectedResultActionByInitialCamera(
            string name,
            string host,
            string user,
            string pass,
            bool isGuest,
            uint rtspPort,
            string macAddress,
            int cameraCount,
            bool isSsl,
            uint port,
            bool isSuccess,
            CameraProtocol protocol,
            ConnectError error,
            Dictionary<string, string> supportCameraList)
        {
            // Same MAC check as for edits: the device at the saved address must be the saved
            // camera.
            if (isSuccess && protocol.MacAddress == macAddress)
            {
                // Keys match through TestCameraModel. With an empty supported list nothing
                // matches, so every restored camera that connects is deleted.
                if (!supportCameraList.Any(l => TestCameraModel(protocol.ModelName, l.Key)))
                {
                    // Uses the protocol's MAC address, which equals the saved one in this branch.
                    return new DeleteCameraButtonClickedAction { MacAddress = protocol.MacAddress, CameraCount = cameraCount, IsMultipleMacAddress = false };
                }
                // Reuses the edit action, so the restored entry is reported with the details the
                // camera now gives and its own MAC address as EditedMacAddress.
                return new EditedCameraInfomationAction
                {
                    CameraName = name,
                    HostName = host,
                    ModelName = protocol.ModelName,
                    FirmVersion = protocol.FirmwareVersion,
                    MacAddress = protocol.MacAddress,
                    IsIPv6 = protocol.IsIPv6,
                    IPv6Address = protocol.IpAddressV6,
                    IsSsl = protocol.IsSsl,
                    PortNo = protocol.PortNo,
                    RTSPportNo = rtspPort,
                    UserName = user,
                    Password = pass,
                    IsGuest = isGuest,
                    EditedMacAddress = macAddress,
                    CameraCount = cameraCount
                };
            }
            else if(error == ConnectError.AuthenticationError || error == ConnectError.NotTargetCamera)
            {
                // When such a failure still comes with a protocol whose model is unsupported, the
                // entry is deleted under the saved MAC address and count.
                if (protocol != null && !supportCameraList.Any(l => TestCameraModel(protocol.ModelName, l.Key)))
                {
                    return new DeleteCameraButtonClickedAction { MacAddress = macAddress, CameraCount = cameraCount, IsMultipleMacAddress = false };
                }
            }   
            // Every outcome not returned above, such as any other connection error, keeps the
            // tried settings and marks the camera Unconnectable.
            return new CameraStateConfirmedProtocolAction
            {
                UserName = user,
                Password = pass,
                IsGuest = isGuest,
                IPv4Address = host,
                IsSsl = isSsl,
                PortNo = port,
                MacAddress = macAddress,
                State = CameraState.Unconnectable,
                CameraCount = cameraCount
            };
        }

        /// <summary>
        /// Three error kinds get their own message. Every other value, including any value added
        /// later, gets the general could-not-connect message.
        /// </summary>
        private OnFailureAction CreateConnectErrorAction(ConnectError connectError)
        {
            return connectError switch {
                ConnectError.DoNotConnectGuestUser => CreateOnFailureAction(MsgRes.err_canNotConnectGuestUser),
                ConnectError.AuthenticationError => CreateOnFailureAction(MsgRes.err_userAuthFailed),
                ConnectError.NotTargetCamera => CreateOnFailureAction(MsgRes.err_notConnectTargetCamera),
                _ => CreateOnFailureAction(MsgRes.err_couldNotConnectCamera)
            };
        }

        /// <summary>
        /// Wraps a sentence as an error-type message inside a failure action.
        /// </summary>
        private OnFailureAction CreateOnFailureAction(string sentence)
        {
            return new OnFailureAction { Message = new Message { MessageType = MessageType.Error, Sentence = sentence } };
        }
        #endregion

        #region close session

        /// <summary>
        /// Lets a session close be started without the caller awaiting it.
        /// </summary>
        private async void CloseSession(CameraProtocol p)
        {
            await p.CloseSession();
        }
        #endregion

        #region ExecuteCommand
        /// <summary>
        /// Logs the camera host and the query's text before sending. The dispatching code does not
        /// await the send.
        /// </summary>
        private async void ExecuteCommand(CameraProtocol p, CameraProtocol.Query query)
        {
            Logger.Info(p.Host + ", " + query.ToString());
            await p.ExecuteCommand(query);
        }
        #endregion

        #region TryConnectCamConAction
        /// <summary>
        /// Checks control and video permissions using the given credentials, then puts back the
        /// protocol's own credentials, also when the check throws. Checks run one at a time, so
        /// none of them takes another's credentials for the protocol's own.
        /// </summary>
        private async void TryConnectCamConAction(
            Dispatcher next,
            string username,
            string password,
            string macAddress,
            int cameracount,
            bool isGuest,
            bool isControlEnabled,
            bool isVideoEnabled)
        {
            // The protocol is looked up before the semaphore is taken, so it must be registered
            // when the action arrives.
            var protocol = _cameraProtocolFactory.GetCameraProtocol($"{macAddress}{cameracount}");
            // Taken before the credentials are saved, so the saved values are the protocol's own
            // and never those of a check still running.
            await _camConSemaphore.WaitAsync();
            var tempUserName = protocol.UserName;
            var tempPassword = protocol.PassWord;
            var tempIsGuest = protocol.IsGuest;
            protocol.UserName = username;
            protocol.PassWord = password;
            protocol.IsGuest = isGuest;

            GetCameraStateResult confirmedResult;
            try
            {
                // Runs with the borrowed credentials. If this throws, the finally block still
                // restores them and releases the semaphore, and no action is dispatched.
                confirmedResult = await protocol.GetCameraState();
            }
            finally
            {
                protocol.UserName = tempUserName;
                protocol.PassWord = tempPassword;
                protocol.IsGuest = tempIsGuest;
                _camConSemaphore.Release();
            }
            // Dispatches only when a flag differs from what the action expected. Example: expected
            // control true and video true, and the camera reports control false and video true; an
            // IsControlEnabledConfirmedAction carrying false and true is sent. If both flags
            // match, nothing is sent.
            if (!(isControlEnabled == confirmedResult.IsControlEnabled && isVideoEnabled == confirmedResult.IsVideoEnabled))
            {
                next(new IsControlEnabledConfirmedAction { UserName = username, Password = password, MacAddress = macAddress, CameraCount = cameracount, IsControlEnabled = confirmedResult.IsControlEnabled, IsVideoEnabled = confirmedResult.IsVideoEnabled });
            }
        }

        #endregion

        /// <summary>
        /// A key of "*" accepts every model; any other key must be a prefix of the model name.
        /// Example: key "AB" matches "AB-100" but not "XAB-1".
        /// </summary>
        internal static bool TestCameraModel(string modelName, string key)
        {
            return key == "*" || modelName.StartsWith(key);
        }
    }
}
