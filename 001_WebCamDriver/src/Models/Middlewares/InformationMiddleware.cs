using NLog;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;

namespace WebCamDriver.Models.Middlewares
{
    /// <summary>
    /// Redux middleware that keeps each connected camera's information in the store: it opens the
    /// camera's session, polls its info command and sends every answer on as actions. Cameras are
    /// keyed like protocols, by MacAddress followed by CameraCount.
    /// </summary>
    public class InformationMiddleware
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>How often an unreachable camera's state is checked again.</summary>
        public static readonly TimeSpan StateCheckInterval = TimeSpan.FromSeconds(3);

        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        private readonly object _lockObject = new object();
        private readonly Dictionary<string, CancellationTokenSource> _polledCameras = new Dictionary<string, CancellationTokenSource>();

        public InformationMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// Starts or stops a camera's polling; a saved camera that could not be reached at restore
        /// has its state watched until it answers, then is polled. Each action is forwarded as it is.
        /// </summary>
        public Func<Dispatcher, Dispatcher> ManageInformation(IStore<State> store)
        {
            return (next) =>
            {
                return new Dispatcher((action) =>
                {
                    switch (action)
                    {
                        case FetchInformationAsyncAction fetchInformationAsyncAction:
                            StartPolling(next, store, fetchInformationAsyncAction.MacAddress, fetchInformationAsyncAction.CameraCount);
                            break;
                        case CameraStateConfirmedProtocolAction restoreResult when restoreResult.State == CameraState.Unconnectable:
                            StartPolling(next, store, restoreResult.MacAddress, restoreResult.CameraCount, true);
                            break;
                        case IStopInformationRequestAction stopInformationRequestAction:
                            StopPolling($"{stopInformationRequestAction.MacAddress}{stopInformationRequestAction.CameraCount}");
                            break;
                        default:
                            break;
                    }
                    return next(action);
                });
            };
        }

        /// <summary>
        /// A camera that is already polled or watched keeps its one task.
        /// </summary>
        private void StartPolling(Dispatcher next, IStore<State> store, string macAddress, int cameraCount, bool isWatchedFirst = false)
        {
            var key = $"{macAddress}{cameraCount}";
            var cancellation = new CancellationTokenSource();
            lock (_lockObject)
            {
                if (_polledCameras.ContainsKey(key))
                {
                    return;
                }
                _polledCameras.Add(key, cancellation);
            }
            // Like CameraMiddleware's requests, the polling goes on in the dispatching thread's
            // context, so its actions reach the store where the views expect them.
            _ = PollCamera(next, store, macAddress, cameraCount, isWatchedFirst, cancellation.Token);
        }

        private void StopPolling(string key)
        {
            lock (_lockObject)
            {
                if (_polledCameras.TryGetValue(key, out var cancellation))
                {
                    _polledCameras.Remove(key);
                    cancellation.Cancel();
                }
            }
        }

        /// <summary>
        /// Polls until the camera fails to answer, then watches its state until it is Connectable
        /// again and polls anew, until the camera is stopped. The protocol is looked up each time,
        /// so an edited camera is polled through its new protocol. A camera that is watched first
        /// is polled once it is Connectable.
        /// </summary>
        private async Task PollCamera(Dispatcher next, IStore<State> store, string macAddress, int cameraCount, bool isWatchedFirst, CancellationToken token)
        {
            var key = $"{macAddress}{cameraCount}";
            try
            {
                if (isWatchedFirst)
                {
                    await WatchUntilConnectable(next, macAddress, cameraCount, token);
                }
                while (!token.IsCancellationRequested)
                {
                    var protocol = _cameraProtocolFactory.GetCameraProtocol(key);
                    if (protocol == null)
                    {
                        StopPolling(key);
                        return;
                    }

                    var openResult = await protocol.OpenSession();
                    if (openResult.IsSuccess && protocol.GetSessionId() != null)
                    {
                        while (!token.IsCancellationRequested)
                        {
                            var information = await protocol.GetInformation();
                            if (token.IsCancellationRequested || !information.IsSuccess)
                            {
                                break;
                            }
                            SendInformation(next, store, protocol, macAddress, information.RawValues);
                        }
                    }
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    Logger.Info($"Information of {key} could not be fetched.");
                    next(new FailedFetchInformtionAction { MacAddress = macAddress, CameraCount = cameraCount });
                    await WatchUntilConnectable(next, macAddress, cameraCount, token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Polling of {key} ended.");
                StopPolling(key);
            }
        }

        /// <summary>
        /// Sends the state found now, then each change of it, until the camera is Connectable.
        /// </summary>
        private async Task WatchUntilConnectable(Dispatcher next, string macAddress, int cameraCount, CancellationToken token)
        {
            var key = $"{macAddress}{cameraCount}";
            CameraState? lastState = null;
            while (true)
            {
                var protocol = _cameraProtocolFactory.GetCameraProtocol(key);
                if (protocol == null)
                {
                    return;
                }
                var state = (await protocol.GetCameraState()).CameraState;
                token.ThrowIfCancellationRequested();
                if (state != lastState)
                {
                    next(new CameraStateConfirmedAction { MacAddress = macAddress, State = state, CameraCount = cameraCount });
                    lastState = state;
                }
                if (state == CameraState.Connectable)
                {
                    return;
                }
                await Task.Delay(StateCheckInterval, token);
            }
        }

        /// <summary>
        /// A standby status other than Standby resets the camera's information in the reducer, so
        /// it is sent before the values of the same answer.
        /// </summary>
        private void SendInformation(Dispatcher next, IStore<State> store, CameraProtocol protocol, string macAddress, Dictionary<string, string> values)
        {
            if (protocol.ContainsStandbyKey(values))
            {
                next(new StandbyUpdatedAction { MacAddress = macAddress, StandbyStatus = protocol.ExtractStandbyStatus(values) });
            }

            next(new InformationFetchedAction { MacAddress = macAddress, Items = values });

            var abstractItems = protocol.GetAbstractItemKeys()
                                        .Where(values.ContainsKey)
                                        .ToDictionary(protocol.KeyToEnum, k => values[k]);
            // The reducer reads the camera's table entry without a check, so it must be there.
            if (abstractItems.Count > 0 && store.GetState().InformationState.CameraInformationTable.ContainsKey(macAddress))
            {
                next(new AbstractItemsUpdatedAction { MacAddress = macAddress, Items = abstractItems });
            }

            if (protocol.TryExtractShutterSpeed(values, out var shutterCurrent, out var shutterList, out var shutterMode, out var shutterModeList))
            {
                next(new ExposureShutterSpeedUpdatedAction { MacAddress = macAddress, ShutterSpeedCurrentValue = shutterCurrent, ShutterSpeedValueList = shutterList, Mode = shutterMode, ModeList = shutterModeList });
            }
            if (protocol.TryExtractIris(values, out var irisMode, out var irisModeList, out var irisCurrent, out var irisList))
            {
                next(new IrisUpdatedAction { MacAddress = macAddress, Mode = irisMode, ModeList = irisModeList, IrisValue = irisCurrent, IrisValueList = irisList });
            }
            if (protocol.TryExtractGain(values, out var gainCurrent, out var gainMin, out var gainMax, out var gainMode, out var gainModeList))
            {
                next(new GainUpdatedAction { MacAddress = macAddress, GainValue = gainCurrent, GainMinValue = gainMin, GainMaxValue = gainMax, GainMode = gainMode, GainModeList = gainModeList });
            }
            if (protocol.TryExtractExposureCompensation(values, out var compensationCurrent, out var compensationMin, out var compensationMax))
            {
                next(new ExposureCompensationUpdatedAction { MacAddress = macAddress, Current = compensationCurrent, Min = compensationMin, Max = compensationMax });
            }
            if (protocol.TryExtractWhiteBalance(values, out var whiteBalanceMode, out var colorTemperature, out var colorTemperatureList))
            {
                next(new WhiteBalanceUpdatedAction { MacAddress = macAddress, WhiteBalanceMode = whiteBalanceMode, ColorTemperatureValue = colorTemperature, ColorTemperatureList = colorTemperatureList });
            }
            if (protocol.TryExtractClearScanMinValue(values, out var clearScanMin))
            {
                next(new ClearScanMinUpdatedAction { MacAddress = macAddress, Value = clearScanMin });
            }
            if (protocol.TryExtractShootingMode(values, out var shootingMode))
            {
                next(new ShootingModeUpdatedAction { MacAddress = macAddress, Mode = shootingMode.Value });
            }
            if (protocol.TryExtractPhotometry(values, out var photometry))
            {
                next(new PhotometryUpdatedAction { MacAddress = macAddress, Photometry = photometry });
            }
            if (protocol.TryExtractInfraredMode(values, out var infraredMode))
            {
                next(new ExposureInfraredModeUpdatedAction { MacAddress = macAddress, InfraredMode = infraredMode });
            }

            var hasCount = protocol.TryExtractStreamCount(values, out var streamCount);
            if (hasCount)
            {
                next(new StreamCountUpdatedAction { MacAddress = macAddress, Count = streamCount });
            }
            if (protocol.TryExtractStream(values, out var streams, streamCount))
            {
                next(new StreamUpdatedAction { MacAddress = macAddress, Value = streams });
            }
            if (protocol.TryExtractStreamType(values, out var streamTypes))
            {
                next(new StreamTypeUpdatedAction { MacAddress = macAddress, Value = streamTypes });
            }
            if (protocol.TryExtractStreamSize(values, out var streamSizes))
            {
                next(new StreamSizeUpdatedAction { MacAddress = macAddress, Value = streamSizes });
            }
            if (protocol.TryExtractStreamFrate(values, out var streamFrates))
            {
                next(new StreamFrateUpdatedAction { MacAddress = macAddress, Value = streamFrates });
            }
        }
    }
}
