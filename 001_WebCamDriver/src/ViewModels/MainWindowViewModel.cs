/*
 * Keeps the main window in step with the store. A store subscription reads each new State and, on
 * the UI thread, mirrors the camera list into CameraList, shows a changed message and pushes
 * changed camera information into each camera's driver. Changes are found by comparing the
 * application and information sub-states by reference with the last ones seen, and then by each
 * DetectChanged's IsChanged flag. While applying list changes it dispatches actions back to the
 * store to restore connections, register added cameras and check control rights of cameras that
 * turn Connectable. Closing unsubscribes, dispatches the closing action and releases every driver
 * wrapper, in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Interactions;
using WebCamDriver.Models.Middlewares;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;
using WebCamDriver.Views;
using DriverControl = Wrapper.ENUM_CAMERACONTROL;

namespace WebCamDriver.ViewModels
{
    /// <summary>
    /// View model of MainWindow.xaml: the camera list as one ObservableCamera per camera, the
    /// dialogs, the camera information pushed into each webcam driver, and the exit.
    /// </summary>
    public class MainWindowViewModel : BindableBase, ICameraContorolWrapperDispose
    {
        /// <summary>Driver flags for isAuto and capability: 1 is an auto mode, 2 a manual one.</summary>
        private const int AutoFlag = 1;
        /// <summary>
        /// Controls with both modes send a capability of AutoFlag | ManualFlag, which is 3. Pan,
        /// tilt, zoom, brightness and photometry send ManualFlag alone as both isAuto and
        /// capability.
        /// </summary>
        private const int ManualFlag = 2;
        /// <summary>The iris reaches the driver as a percentage.</summary>
        private const int IrisPercentMax = 100;

        private readonly IStore<State> _store;
        private readonly IDialogService _dialogService;
        private readonly IDisposable _unsubscriber;
        /// <summary>Each camera's state at the last camera list change, by MacAddress and CameraCount.</summary>
        private readonly Dictionary<string, CameraState> _lastStates = new Dictionary<string, CameraState>();
        /// <summary>
        /// StateChanged compares these sub-states by reference, so a reducer that returns the same
        /// instance counts as unchanged and its IsChanged flags are not read again.
        /// </summary>
        private ApplicationState _lastApplicationState;
        private InformationState _lastInformationState;
        private ObservableCamera _selectedCamera;
        /// <summary>
        /// Each command is created the first time its property is read and then cached here, so
        /// every binding gets the same instance.
        /// </summary>
        private DelegateCommand _onLoaded;
        private DelegateCommand<CancelEventArgs> _onClosing;
        private DelegateCommand _onExitClicked;
        private DelegateCommand _onAddClicked;
        private DelegateCommand _onEditClicked;
        private DelegateCommand _onDeleteClicked;
        private DelegateCommand _onVersionClicked;
        private DelegateCommand _onLicenseClicked;
        private DelegateCommand<DataGridClickedInfomation> _onDataGridClicked;

        public MainWindowViewModel(IStore<State> store, IDialogService dialogService)
        {
            _store = store;
            _dialogService = dialogService;
            // The subscription lasts until Close disposes _unsubscriber.
            _unsubscriber = _store.Subscribe(StateChanged);
            // OnAddClicked's CanExecute depends on CameraList.Count, which no observed property
            // tracks, so every collection change re-queries it. Once the list holds
            // Camera.MaxCameraCount entries, Add is disabled.
            CameraList.CollectionChanged += (s, e) => OnAddClicked.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Holds one ObservableCamera per MAC address and camera count pair. It is changed only
        /// inside ApplyCameraList, which runs from StateChanged's work on the UI thread.
        /// </summary>
        public ObservableCollection<ObservableCamera> CameraList { get; } = new ObservableCollection<ObservableCamera>();

        public ObservableCamera SelectedCamera
        {
            get => _selectedCamera;
            // SetProperty raises PropertyChanged only when the value differs, and that
            // notification is what OnEditClicked and OnDeleteClicked observe.
            set => SetProperty(ref _selectedCamera, value);
        }

        public DelegateCommand OnLoaded => _onLoaded
                                           ?? (_onLoaded = new DelegateCommand(() => _store.Dispatch(new MainWindowLoadedAction())));

        public DelegateCommand<CancelEventArgs> OnClosing => _onClosing
                                                             ?? (_onClosing = new DelegateCommand<CancelEventArgs>(Close));

        /// <summary>
        /// Exit closes the main window instead of ending the application, so the window's closing
        /// handling still decides whether it really closes.
        /// </summary>
        public DelegateCommand OnExitClicked => _onExitClicked
                                                ?? (_onExitClicked = new DelegateCommand(() => Application.Current.MainWindow?.Close()));

        /// <summary>
        /// Add opens CameraLogin with empty parameters, unlike OnEditClicked, which passes mac and
        /// count. The dialog result is ignored.
        /// </summary>
        public DelegateCommand OnAddClicked => _onAddClicked
                                               ?? (_onAddClicked = new DelegateCommand(
                                                   () => _dialogService.ShowDialog(nameof(CameraLogin), new DialogParameters(), _ => { }),
                                                   () => CameraList.Count < Camera.MaxCameraCount));

        /// <summary>
        /// ObservesProperty re-evaluates CanExecute whenever SelectedCamera changes, so Edit and
        /// Delete stay disabled while nothing is selected.
        /// </summary>
        public DelegateCommand OnEditClicked => _onEditClicked
                                                ?? (_onEditClicked = new DelegateCommand(OpenEditDialog, () => SelectedCamera != null)
                                                    .ObservesProperty(() => SelectedCamera));

        public DelegateCommand OnDeleteClicked => _onDeleteClicked
                                                  ?? (_onDeleteClicked = new DelegateCommand(ConfirmDelete, () => SelectedCamera != null)
                                                      .ObservesProperty(() => SelectedCamera));

        public DelegateCommand OnVersionClicked => _onVersionClicked
                                                   ?? (_onVersionClicked = new DelegateCommand(
                                                       () => _dialogService.ShowDialog(nameof(VersionDialog), null, _ => { })));

        public DelegateCommand OnLicenseClicked => _onLicenseClicked
                                                   ?? (_onLicenseClicked = new DelegateCommand(
                                                       () => _dialogService.ShowDialog(nameof(LicenseDialog), null, _ => { })));

        /// <summary>
        /// A click in the settings-page column opens the clicked camera's settings page.
        /// </summary>
        public DelegateCommand<DataGridClickedInfomation> OnDataGridClicked => _onDataGridClicked
            ?? (_onDataGridClicked = new DelegateCommand<DataGridClickedInfomation>(info =>
            {
                // The column is recognized by comparing its header text with the Resources.access
                // string. A null info or a missing selection does nothing.
                if (info?.ColumnHeaderText == Resources.access && SelectedCamera != null)
                {
                    _store.Dispatch(new SettingPageLinkClickedAction { MacAddress = SelectedCamera.MacAddress });
                }
            }));

        /// <summary>
        /// Releases the driver wrapper of every camera in the list without removing the camera.
        /// Close calls this last.
        /// </summary>
        public void CameraContorolWrapperDispose()
        {
            foreach (var camera in CameraList)
            {
                camera.DisposeCameraControlWrapper();
            }
        }

        /// <summary>
        /// Key for _lastStates and the driver updates, built like InformationMiddleware's keys: the
        /// MAC address followed by the camera count. Two entries of one camera therefore differ
        /// only in the trailing count.
        /// </summary>
        private static string KeyOf(string macAddress, int cameraCount) => $"{macAddress}{cameraCount}";

        /// <summary>
        /// Matches on MAC address and camera count together, since one MAC can appear in several
        /// entries. Returns null when nothing matches.
        /// </summary>
        private ObservableCamera Find(Camera camera)
            => CameraList.FirstOrDefault(c => c.MacAddress == camera.MacAddress && c.CameraCount == camera.CameraCount);

        #region 状態変更

        /// <summary>
        /// Runs where the store reduced the action. The information entities are changed in place
        /// by later actions, so what the drivers need is read here; the rest runs on the UI thread.
        /// A sub-state is handled once: an action for the other one passes it on as it is.
        /// </summary>
        private void StateChanged(State state)
        {
            // A null application means the ApplicationState instance has not changed since the
            // last call, so the list and message are left alone.
            var application = ReferenceEquals(state.ApplicationState, _lastApplicationState) ? null : state.ApplicationState;
            _lastApplicationState = state.ApplicationState;
            // Starts empty, so an unchanged InformationState adds no driver work.
            var driverUpdates = new List<Action>();
            if (!ReferenceEquals(state.InformationState, _lastInformationState))
            {
                _lastInformationState = state.InformationState;
                // Only cameras whose information sub-entities report IsChanged add actions, so
                // this list may still come back empty.
                driverUpdates = ReadDriverUpdates(state);
            }
            // Neither the list nor any driver needs updating, so no work is queued on the UI
            // thread.
            if (application == null && driverUpdates.Count == 0)
            {
                return;
            }

            // BeginInvoke queues the work without waiting for it, so the dispatching thread is not
            // blocked. When Application.Current is null, nothing is queued.
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (application != null)
                {
                    // The camera list is applied before the driver updates, so a camera added by
                    // this same state is already in CameraList when ApplyToDriver looks it up by
                    // key.
                    ApplyCameraList(application);
                    ShowMessage(application.Message);
                }
                // Each action looks its camera up again when it runs, and does nothing if the
                // camera has been removed in the meantime.
                driverUpdates.ForEach(u => u());
            }));
        }

        private void ApplyCameraList(ApplicationState application)
        {
            var cameraList = application.CameraList;
            // IsChanged is false when the list entity was not replaced in this state; then neither
            // the list nor the control rights are rechecked.
            if (!cameraList.IsChanged)
            {
                return;
            }

            switch (cameraList.ChangeType)
            {
                // A restore first builds every ObservableCamera, then reports the restored videos,
                // then asks to reconnect each saved camera with its stored address, credentials
                // and ports.
                case ChangeType.Restored:
                    cameraList.Entity.ForEach(c => AddObservableCamera(c, application));
                    // These dispatches run on the UI thread. The states they produce reach
                    // StateChanged, and its UI work is queued after the current work.
                    _store.Dispatch(new CameraListRestoredAction
                    {
                        RestoredVideo = cameraList.Entity.Select(c => new RestoredVideo { MacAddress = c.MacAddress, CameraName = c.CameraName }).ToList()
                    });
                    foreach (var c in cameraList.Entity)
                    {
                        _store.Dispatch(new RestoreCameraConnectAction
                        {
                            CameraName = c.CameraName,
                            IPv4Address = c.HostName,
                            UserName = c.UserName,
                            Password = c.Password,
                            IsSSL = c.IsSsl,
                            Port = c.PortNo,
                            RTSPportNo = c.RTSPPortNo,
                            IsGuest = c.IsGuest,
                            MacAddress = c.MacAddress,
                            CameraCount = c.CameraCount
                        });
                    }
                    break;

                case ChangeType.Increased:
                    // An entry is new when no ObservableCamera has its MAC address and camera
                    // count. ToList fixes that set before any camera is added to CameraList.
                    foreach (var c in cameraList.Entity.Where(c => Find(c) == null).ToList())
                    {
                        AddObservableCamera(c, application);
                        // Another entry of the same camera already has its information.
                        if (!_store.GetState().InformationState.CameraInformationTable.ContainsKey(c.MacAddress))
                        {
                            _store.Dispatch(new CameraAddedAction { MacAddress = c.MacAddress, CameraName = c.CameraName });
                        }
                    }
                    // CameraListUpdateAction is dispatched once per change, after every new
                    // ObservableCamera is in place.
                    _store.Dispatch(new CameraListUpdateAction());
                    break;

                case ChangeType.Decreased:
                    // ObservableCameras with no matching entry in the new list are removed. Each
                    // has its driver wrapper released and its last state forgotten, so if the
                    // camera is added again, ConfirmControlAuthority treats it as newly
                    // Connectable.
                    foreach (var camera in CameraList.Where(o => !cameraList.Entity.Any(c => c.MacAddress == o.MacAddress && c.CameraCount == o.CameraCount)).ToList())
                    {
                        camera.DisposeCameraControlWrapper();
                        CameraList.Remove(camera);
                        _lastStates.Remove(KeyOf(camera.MacAddress, camera.CameraCount));
                    }
                    _store.Dispatch(new CameraListUpdateAction());
                    break;

                case ChangeType.ValueChanged:
                    // Count calls UpdateObservableCamera on every entry instead of stopping at the
                    // first edit, so all entries are copied. The update action is sent only if at
                    // least one saved setting changed.
                    if (cameraList.Entity.Count(UpdateObservableCamera) > 0)
                    {
                        _store.Dispatch(new CameraListUpdateAction());
                    }
                    break;

                default:
                    break;
            }

            // Runs for every change type, after CameraList is updated. On a restore _lastStates is
            // empty, so every camera that is already Connectable has its rights checked.
            ConfirmControlAuthority(cameraList.Entity);
        }

        /// <summary>
        /// The rtsp path is the supported-list value whose key matches the model.
        /// </summary>
        private void AddObservableCamera(Camera camera, ApplicationState application)
        {
            // TestCameraModel pairs the camera's model name with a supported-list key. With no
            // match, FirstOrDefault yields the default pair, and the rtsp path is that pair's
            // default Value.
            var rtspPath = application.SupportCameraList.Entity
                                      .FirstOrDefault(l => CameraMiddleware.TestCameraModel(camera.ModelName, l.Key)).Value;
            CameraList.Add(new ObservableCamera(camera, _store, rtspPath)
            {
                IsControlEnabled = camera.IsControlEnabled,
                IsVideoEnabled = camera.IsVideoEnabled,
            });
        }

        /// <summary>
        /// Copies an edited entry into its ObservableCamera; true when a saved setting changed.
        /// </summary>
        private bool UpdateObservableCamera(Camera camera)
        {
            var observable = Find(camera);
            if (observable == null)
            {
                return false;
            }
            // The enable flags are copied every time but do not count as an edit. Toggling them
            // alone neither restarts the stream nor leads to CameraListUpdateAction.
            observable.IsControlEnabled = camera.IsControlEnabled;
            observable.IsVideoEnabled = camera.IsVideoEnabled;

            var isEdited = observable.CameraName != camera.CameraName
                           || observable.ModelName != camera.ModelName
                           || observable.IPv4Address != camera.HostName
                           || observable.UserName != camera.UserName
                           || observable.Password != camera.Password
                           || observable.PortNum != camera.PortNo
                           || observable.RTSPPortNum != camera.RTSPPortNo
                           || observable.IsSsl != camera.IsSsl
                           || observable.IsGuest != camera.IsGuest;
            if (isEdited)
            {
                observable.CameraName = camera.CameraName;
                observable.ModelName = camera.ModelName;
                observable.IPv4Address = camera.HostName;
                observable.UserName = camera.UserName;
                observable.Password = camera.Password;
                observable.PortNum = camera.PortNo;
                observable.RTSPPortNum = camera.RTSPPortNo;
                observable.IsSsl = camera.IsSsl;
                observable.IsGuest = camera.IsGuest;
                // Rebuilds the RTSP URL from the new address and restarts the stream with it.
                observable.SetStreamStatus(true);
            }
            return isEdited;
        }

        /// <summary>
        /// A camera that has become Connectable has its control and video rights checked.
        /// </summary>
        private void ConfirmControlAuthority(List<Camera> cameras)
        {
            foreach (var camera in cameras)
            {
                var key = KeyOf(camera.MacAddress, camera.CameraCount);
                // True only on a transition, that is, an unseen key or a previous state other than
                // Connectable. For example, Unconnectable then Connectable dispatches once, while
                // Connectable twice in a row dispatches nothing more.
                var isNewlyConnectable = camera.State == CameraState.Connectable
                                         && (!_lastStates.TryGetValue(key, out var last) || last != CameraState.Connectable);
                // The state is recorded for every camera whether or not it changed, so the next
                // list change compares against it.
                _lastStates[key] = camera.State;
                if (isNewlyConnectable)
                {
                    _store.Dispatch(new CameraControlAuthorityAction
                    {
                        UserName = camera.UserName,
                        Password = camera.Password,
                        MacAddress = camera.MacAddress,
                        CameraCount = camera.CameraCount,
                        IsGuest = camera.IsGuest,
                        IsControlEnabled = camera.IsControlEnabled,
                        IsVideoEnabled = camera.IsVideoEnabled
                    });
                }
            }
        }

        private void ShowMessage(DetectChanged<Message> message)
        {
            // A message is shown once per change; an unchanged or null message shows nothing.
            if (!message.IsChanged || message.Entity == null)
            {
                return;
            }
            ShowMessage(message.Entity);
        }

        private void ShowMessage(Message message)
        {
            // ConfirmDelete uses the same three parameter keys. The dialog result is ignored here.
            _dialogService.ShowDialog(nameof(MessageDialog), new DialogParameters
            {
                { "message", message.Sentence },
                { "button-type", message.MessageButtonType },
                { "message-type", message.MessageType },
            }, _ => { });
        }

        #endregion

        #region カメラ情報 → ドライバ

        /// <summary>
        /// What changed in each camera's information, as the driver takes it: the inverse of the
        /// mapping that ObservableCamera's control polling applies.
        /// </summary>
        private List<Action> ReadDriverUpdates(State state)
        {
            var updates = new List<Action>();
            foreach (var pair in state.InformationState.CameraInformationTable)
            {
                var information = pair.Value;
                // Holds one tuple per changed control, carrying value, isAuto flag, capability and
                // range, in the order ApplyToDriver sends them.
                var controls = new List<(DriverControl Control, int Value, int IsAuto, int Capability, int Min, int Max)>();
                if (information.Pan.IsChanged)
                {
                    var pan = information.Pan.Entity;
                    // Pan, tilt and zoom are manual-only and use the camera's own min and max.
                    controls.Add((DriverControl.ENUM_PAN, pan.Value, ManualFlag, ManualFlag, pan.Min, pan.Max));
                }
                if (information.Tilt.IsChanged)
                {
                    var tilt = information.Tilt.Entity;
                    controls.Add((DriverControl.ENUM_TILT, tilt.Value, ManualFlag, ManualFlag, tilt.Min, tilt.Max));
                }
                if (information.Zoom.IsChanged)
                {
                    var zoom = information.Zoom.Entity;
                    controls.Add((DriverControl.ENUM_ZOOM, zoom.Value, ManualFlag, ManualFlag, zoom.Min, zoom.Max));
                }
                if (information.Exposure.IsChanged)
                {
                    var exposure = information.Exposure.Entity;
                    var list = exposure.ShutterSpeedList;
                    // The range is the first and last entries of the list. With an empty list it
                    // collapses to the current value; for example, a value of 30 gives min 30 and
                    // max 30.
                    controls.Add((DriverControl.ENUM_EXPOSURE, exposure.ShutterSpeedValue,
                                  exposure.CurrentShutterSpeedMode == Exposure.ShutterSpeedMode.Auto ? AutoFlag : ManualFlag, AutoFlag | ManualFlag,
                                  list.Count > 0 ? list.First() : exposure.ShutterSpeedValue, list.Count > 0 ? list.Last() : exposure.ShutterSpeedValue));
                }
                // Iris is left out when it cannot be turned into a percentage; otherwise its range
                // is fixed at 0 to IrisPercentMax.
                if (information.Iris.IsChanged && TryConvertIrisToPercent(information.Iris.Entity, out var irisPercent))
                {
                    controls.Add((DriverControl.ENUM_IRIS, irisPercent,
                                  information.Iris.Entity.CurrentIrisMode == Iris.IrisMode.Auto ? AutoFlag : ManualFlag, AutoFlag | ManualFlag, 0, IrisPercentMax));
                }
                if (information.ExposureCompensation.IsChanged)
                {
                    var compensation = information.ExposureCompensation.Entity;
                    // Brightness carries the exposure compensation value and range, manual-only.
                    controls.Add((DriverControl.ENUM_BRIGHTNESS, compensation.ExposureCompensationCurrentValue, ManualFlag, ManualFlag,
                                  compensation.ExposureCompensationMinValue, compensation.ExposureCompensationMaxValue));
                }
                if (information.WhiteBalance.IsChanged)
                {
                    var whiteBalance = information.WhiteBalance.Entity;
                    var list = whiteBalance.ColorTemperatureValueList;
                    // White balance takes its range like the shutter speed: the list's ends, or
                    // the current value when the list is empty.
                    controls.Add((DriverControl.ENUM_WHITEBALANCE, whiteBalance.ColorTemperatureValue,
                                  whiteBalance.WhiteBalanceMode == WhiteBalance.Mode.Auto ? AutoFlag : ManualFlag, AutoFlag | ManualFlag,
                                  list.Count > 0 ? list.First() : whiteBalance.ColorTemperatureValue, list.Count > 0 ? list.Last() : whiteBalance.ColorTemperatureValue));
                }
                // The driver knows center (0) and backlight (1) only.
                if (information.CurrentPhotometry.IsChanged && information.CurrentPhotometry.Entity != Photometry.Spotlight)
                {
                    controls.Add((DriverControl.ENUM_PHOTOMETRY, information.CurrentPhotometry.Entity == Photometry.Backlight ? 1 : 0, ManualFlag, ManualFlag, 0, 1));
                }
                if (information.Gain.IsChanged)
                {
                    var gain = information.Gain.Entity;
                    controls.Add((DriverControl.ENUM_GAIN, gain.GainValue,
                                  gain.CurrentGainMode == Gain.GainMode.Auto ? AutoFlag : ManualFlag, AutoFlag | ManualFlag, gain.GainMinValue, gain.GainMaxValue));
                }
                // Null means the stream list did not change, which ApplyToDriver tells apart from
                // an empty list.
                var streams = information.StreamList.IsChanged
                    ? information.StreamList.Entity.Stream.Select(s => new VideoStream { StreamNumber = s.StreamNumber, StreamType = s.StreamType, StreamSize = s.StreamSize, StreamFrate = s.StreamFrate }).ToList()
                    : null;
                if (controls.Count == 0 && streams == null)
                {
                    continue;
                }

                // Information is keyed by MAC address alone, so every list entry with that MAC,
                // one per camera count, gets the same controls and streams, each with its own
                // enable flag.
                foreach (var camera in state.ApplicationState.CameraList.Entity.Where(c => c.MacAddress == pair.Key))
                {
                    var key = KeyOf(camera.MacAddress, camera.CameraCount);
                    var isEnabled = camera.IsControlEnabled ? 1 : 0;
                    // key and isEnabled are locals of this iteration, so each closure keeps its
                    // own camera's values.
                    updates.Add(() => ApplyToDriver(key, isEnabled, controls, streams));
                }
            }
            return updates;
        }

        private void ApplyToDriver(string key, int isEnabled, List<(DriverControl Control, int Value, int IsAuto, int Capability, int Min, int Max)> controls, List<VideoStream> streams)
        {
            var camera = CameraList.FirstOrDefault(c => KeyOf(c.MacAddress, c.CameraCount) == key);
            if (camera == null)
            {
                return;
            }
            foreach (var control in controls)
            {
                // IsControlEnabled reaches the driver as 1 or 0 with every control, before that
                // control's value and range are set.
                camera.InitializeCameraCtrl(control.Control, isEnabled);
                camera.UpdateCameraCtrl(control.Control, control.Value, control.IsAuto, control.Capability, control.Min, control.Max);
            }
            // A reset camera has no streams to choose from.
            if (streams != null && streams.Count > 0)
            {
                camera.StreamInfo = streams;
                // The combo box gets a map from stream number to type. Its result, whether the
                // selection moved, is passed on to SetStreamStatus.
                var isSelectionMoved = camera.SetStreamComboBoxList(streams.ToDictionary(s => s.StreamNumber, s => s.StreamType));
                camera.SetStreamStatus(isSelectionMoved);
            }
        }

        /// <summary>
        /// With 65535 as the list's last entry, 100 is that entry and 0–99 span the first to the
        /// second-to-last; otherwise 0–100 span the whole list.
        /// </summary>
        private static bool TryConvertIrisToPercent(Iris iris, out int percent)
        {
            percent = 0;
            var list = iris.IrisList;
            // Fewer than two entries give no range to scale against.
            if (list.Count < 2)
            {
                return false;
            }
            if (list.Last() == Iris.IrisCloseValue)
            {
                if (iris.IrisValue == Iris.IrisCloseValue)
                {
                    percent = IrisPercentMax;
                    return true;
                }
                // top is the highest open value below the closed one; if it equals the first entry
                // the span is zero.
                var top = list[list.Count - 2];
                if (top == list.First())
                {
                    return false;
                }
                // Integer division truncates. For example, list [10, 20, 30, 65535] with value 20
                // gives (20 − 10) × 99 / (30 − 10) = 990 / 20 = 49.
                percent = (iris.IrisValue - list.First()) * (IrisPercentMax - 1) / (top - list.First());
                return true;
            }
            if (list.Last() == list.First())
            {
                return false;
            }
            // For example, list [100, 300] with value 200 gives (200 − 100) × 100 / (300 − 100) =
            // 50.
            percent = (iris.IrisValue - list.First()) * IrisPercentMax / (list.Last() - list.First());
            return true;
        }

        #endregion

        #region ダイアログ・終了

        private void OpenEditDialog()
        {
            // SelectedCamera is not null here, because the command's CanExecute requires it.
            _dialogService.ShowDialog(nameof(CameraLogin), new DialogParameters
            {
                { "mac", SelectedCamera.MacAddress },
                { "count", SelectedCamera.CameraCount },
            }, _ => { });
        }

        private void ConfirmDelete()
        {
            // The selection is captured before the dialog opens, so the answer acts on the camera
            // named in the message even if the selection changes meanwhile.
            var camera = SelectedCamera;
            _dialogService.ShowDialog(nameof(MessageDialog), new DialogParameters
            {
                { "message", string.Format(Resources.msg_deleteCamera, camera.CameraName) },
                { "button-type", MessageButtonType.YesNo },
                { "message-type", MessageType.Confirm },
            }, result =>
            {
                if (result.Result != ButtonResult.Yes)
                {
                    return;
                }
                // IsMultipleMacAddress is true when another ObservableCamera shares this camera's
                // MAC address.
                _store.Dispatch(new DeleteCameraButtonClickedAction
                {
                    MacAddress = camera.MacAddress,
                    CameraCount = camera.CameraCount,
                    IsMultipleMacAddress = CameraList.Any(c => c != camera && c.MacAddress == camera.MacAddress)
                });
            });
        }

        /// <summary>
        /// Closing is refused while a camera streams to a meeting; otherwise the camera list and
        /// config are saved and every driver is released.
        /// </summary>
        private void Close(CancelEventArgs e)
        {
            // Any camera whose OnlineState is not NoMeeting blocks the close; setting Cancel keeps
            // the window open.
            if (CameraList.Any(c => c.OnlineState != OnlineState.NoMeeting))
            {
                e.Cancel = true;
                ShowMessage(new Message
                {
                    MessageType = MessageType.Error,
                    MessageButtonType = MessageButtonType.Ok,
                    Sentence = Resources.err_cannotCloseWhileStreaming
                });
                return;
            }

            // Unsubscribing first means the states produced by the closing action no longer reach
            // StateChanged or the view.
            _unsubscriber.Dispose();
            _store.Dispatch(new MainWindowClosingAction());
            // The drivers are released last, after the closing action has been dispatched.
            CameraContorolWrapperDispose();
        }

        #endregion
    }
}
