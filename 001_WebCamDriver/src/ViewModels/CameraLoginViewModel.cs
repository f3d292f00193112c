/*
 * Backs the dialog that adds or edits a camera connection. OnDialogOpened chooses the mode: a
 * non-empty "mac" parameter loads that camera from the store for editing, otherwise the dialog
 * adds a new one. The Connect command runs only while CanConnect holds; it locks the dialog, shows
 * a wait cursor and dispatches an add or edit action. A store subscription made in the constructor
 * and disposed in OnDialogClosed then calls StateChanged. StateChanged closes the dialog with OK
 * once a matching camera reports a reachable state, and unlocks it when a message arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;
using WebCamDriver.Views;

namespace WebCamDriver.ViewModels
{
    /// <summary>
    ///     Viewmodel of CameraLogin.xaml
    /// </summary>
    public class CameraLoginViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Raised by CloseDialog; the Prism dialog service handles it and closes the window with
        /// the given result.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        // 定数定義
        public const uint HttpPort = 80;
        public const uint HttpsPort = 443;
        public const uint RTSPPort = 554;
        /// <summary>
        /// Apart from the protocol's default port (80, 443 or 554), only ports from 1024 through
        /// 65535 pass validation.
        /// </summary>
        public const uint PortRangeMin = 1024;
        public const uint PortRangeMax = 65535;

        private bool _isGuest = false;
        private bool _isSSL = false;
        /// <summary>
        /// Left at its default, Visibility.Visible, so the HTTP placeholder shows first while
        /// _isHTTPSportVisible starts Collapsed.
        /// </summary>
        private Visibility _isHTTPportVisible;
        private string _title;
        private readonly IStore<State> _store;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// True from the Connect click until StateChanged sees a matching camera or a message.
        /// StateChanged closes the dialog only while it is set.
        /// </summary>
        private bool _isCameraConnecting = false;
        private readonly IDisposable _unsubscriber;
        /// <summary>
        /// Set in OnDialogOpened for edit mode; DispatchConnectAction then sends an edit action
        /// instead of adding into a free slot.
        /// </summary>
        private bool _doesEditCamera = false;
        private DelegateCommand _onFindButtonClicked;
        private DelegateCommand _onConnectButtonClicked;
        private DelegateCommand _onCancelButtonClicked;
        private DelegateCommand _onIsGuestChanged;

        /// <summary>
        /// Slot number of the camera being edited. Together with the MAC address it picks the one
        /// list entry, and it is sent back in the edit action.
        /// </summary>
        private int _cameraCount;

        /// <summary>
        ///     ゲストログインの有無
        /// </summary>
        public bool IsGuest
        {
            get => _isGuest;
            set => SetProperty(ref _isGuest, value);
        }

        /// <summary>
        ///     SSL通信の有無
        /// </summary>
        public bool IsSSL
        {
            get => _isSSL;
            // Every set, even to the same value, resets PortNo to the protocol's default (443 or
            // 80) and swaps the range hint and placeholders. Any custom port typed before is
            // discarded.
            set
            {
                // The field is stored before the port is reset, so CanUsePortNo, which the PortNo
                // setter runs, already sees the new protocol.
                SetProperty(ref _isSSL, value);
                if (_isSSL)
                {
                    PortNo = HttpsPort.ToString();
                    PortNoRenge = Resources.portNoRangeHttps;
                    IsHTTPportVisible = Visibility.Collapsed;
                    IsHTTPSportVisible = Visibility.Visible;
                }
                else
                {
                    PortNo = HttpPort.ToString();
                    PortNoRenge = Resources.portNoRangeHttp;
                    IsHTTPportVisible = Visibility.Visible;
                    IsHTTPSportVisible = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        ///     プレースホルダーの表示有無
        /// </summary>
        public Visibility IsHTTPportVisible
        {
            get => _isHTTPportVisible;
            set => SetProperty(ref _isHTTPportVisible, value);
        }

        /// <summary>
        ///     プレースホルダーの表示有無
        /// </summary>
        public Visibility IsHTTPSportVisible
        {
            get => _isHTTPSportVisible;
            set => SetProperty(ref _isHTTPSportVisible, value);
        }

        /// <summary>
        ///     ポート番号の入力範囲
        /// </summary>
        public string PortNoRenge
        {
            get => _portNoRenge;
            set => SetProperty(ref _portNoRenge, value);
        }

        /// <summary>
        ///     ウィンドウタイトル
        /// </summary>
        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        /// <summary>
        ///     カメラ一覧検索ボタン押下時のコマンド
        /// </summary>
        public DelegateCommand OnFindButtonClicked
        {
            // Commands are created on first access and cached, so bindings always get the same
            // instance.
            get => _onFindButtonClicked
                   ?? (_onFindButtonClicked = new DelegateCommand(OpenFindCameraDialog));
        }

        /// <summary>
        ///     接続ボタン押下時のコマンド
        /// </summary>
        public DelegateCommand OnConnectButtonClicked => _onConnectButtonClicked
                                                         ?? (_onConnectButtonClicked =
                                                             new DelegateCommand(ApplyChangeIfValid,
                                                                 () => CanConnect)
                                                             .ObservesProperty(() => CameraName)
                                                             .ObservesProperty(() => IPv4Address)
                                                             .ObservesProperty(() => UserName)
                                                             .ObservesProperty(() => Password)
                                                             .ObservesProperty(() => PortNo)
                                                             .ObservesProperty(() => RTSPportNo)
                                                             .ObservesProperty(() => IsGuest));

        /// <summary>
        ///     キャンセルボタン押下時のコマンド
        /// </summary>
        public DelegateCommand OnCancelButtonClicked => _onCancelButtonClicked
                                                        ?? (_onCancelButtonClicked =
                                                            new DelegateCommand(() => CloseDialog(false)));

        /// <summary>
        /// Brings the enabled state of the user name and password fields back in line with IsGuest.
        /// </summary>
        public DelegateCommand OnIsGuestChanged => _onIsGuestChanged
                                                   ?? (_onIsGuestChanged = new DelegateCommand(UpdateUserPasswordEnabled));

        private Visibility _isHTTPSportVisible = Visibility.Collapsed;
        private string _portNoRenge = Resources.portNoRangeHttp;
        private string _portNo = HttpPort.ToString();
        private string _rtspPortNo = RTSPPort.ToString();
        private bool _isDialogEnabled = true;
        /// <summary>
        /// Hidden rather than Collapsed, so the error markers keep their layout space while
        /// invisible.
        /// </summary>
        private Visibility _isPortNoErrorVisible = Visibility.Hidden;
        private Visibility _isRTSPPortNoErrorVisible = Visibility.Hidden;
        /// <summary>
        /// Stays collapsed unless OnDialogOpened finds add mode, so edit mode keeps the search
        /// button out of view.
        /// </summary>
        private Visibility _isFindCameraButtonVisible = Visibility.Collapsed;
        private string _cameraName = string.Empty;
        private string _iPv4Address = string.Empty;
        private bool _isUserNameEnabled = true;
        private string _userName = string.Empty;
        private bool _isPasswordEnabled = true;
        private string _password = string.Empty;
        /// <summary>
        /// Read by Prism through CanCloseDialog; false while a connect is in progress.
        /// </summary>
        private bool _canCloseDialog = true;
        /// <summary>
        /// MAC address of the camera being edited, sent back in the edit action; stays empty in add
        /// mode.
        /// </summary>
        private string _selectedCameraMacAddress = string.Empty;
        
        public CameraLoginViewModel(IStore<State> store, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _store = store;

            // Store notifications pass only when the ApplicationState key differs from the
            // previous one, so StateChanged runs only on such changes. The handle is kept so the
            // subscription can be disposed when the dialog closes.
            _unsubscriber = _store.DistinctUntilChanged(state => new DetectChanged<ApplicationState>
                                           { Entity = state.ApplicationState })
                                  .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// Name, address and both ports are always checked; user name and password are required
        /// only when the user is not a guest. Example: a guest with name and address filled and
        /// ports "80" and "554" without SSL gives true, even with empty credentials. The value is
        /// re-evaluated whenever a property the Connect command observes changes. IsSSL is not
        /// observed, but its setter changes PortNo, which is.
        /// </summary>
        public bool CanConnect =>
            ((!string.IsNullOrEmpty(CameraName) && !string.IsNullOrEmpty(IPv4Address) &&
              !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password) && !IsGuest) &&
             (CanUsePortNo(PortNo) && CanUseRTSPPortNo(RTSPportNo))) ||
            ((!string.IsNullOrEmpty(CameraName) && !string.IsNullOrEmpty(IPv4Address) && IsGuest &&
              CanUsePortNo(PortNo) && CanUseRTSPPortNo(RTSPportNo)));

        /// <summary>
        ///     カメラ名
        /// </summary>
        public string CameraName
        {
            get => _cameraName;
            set => SetProperty(ref _cameraName, value);
        }

        /// <summary>
        ///     カメラホスト名
        /// </summary>
        public string IPv4Address
        {
            get => _iPv4Address;
            set => SetProperty(ref _iPv4Address, value);
        }

        public bool IsUserNameEnabled
        {
            get => _isUserNameEnabled;
            set => SetProperty(ref _isUserNameEnabled, value);
        }

        /// <summary>
        ///     ユーザ名
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public bool IsPasswordEnabled
        {
            get => _isPasswordEnabled;
            set => SetProperty(ref _isPasswordEnabled, value);
        }

        /// <summary>
        ///     パスワード
        /// </summary>
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        ///     カメラ更新用HTTPポート番号
        /// </summary>
        public string PortNo
        {
            get => _portNo;
            set
            {
                SetProperty(ref _portNo, value);

                if (CanUsePortNo(PortNo))
                {
                    IsPortNoErrorVisible = Visibility.Hidden;
                }
                else
                {
                    IsPortNoErrorVisible = Visibility.Visible;
                }
            }
        }

        /// <summary>
        ///     カメラ表示用RTSPポート番号
        /// </summary>
        public string RTSPportNo
        {
            get => _rtspPortNo;
            set
            {
                SetProperty(ref _rtspPortNo, value);

                if (CanUseRTSPPortNo(RTSPportNo))
                {
                    IsRTSPPortNoErrorVisible = Visibility.Hidden;
                }
                else
                {
                    IsRTSPPortNoErrorVisible = Visibility.Visible;
                }
            }
        }

        /// <summary>
        ///  ダイアログの有効性
        /// </summary>
        public bool IsDialogEnabled
        {
            get => _isDialogEnabled;
            set => SetProperty(ref _isDialogEnabled, value);
        }

        /// <summary>
        ///     カメラ更新用ポートのエラー表示の有無
        /// </summary>
        public Visibility IsPortNoErrorVisible
        {
            get => _isPortNoErrorVisible;
            set => SetProperty(ref _isPortNoErrorVisible, value);
        }

        /// <summary>
        ///     カメラ更新用RTSPポートのエラー表示の有無
        /// </summary>
        public Visibility IsRTSPPortNoErrorVisible
        {
            get => _isRTSPPortNoErrorVisible;
            set => SetProperty(ref _isRTSPPortNoErrorVisible, value);
        }

        /// <summary>
        ///     カメラ一覧の検索ボタンの表示有無
        /// </summary>
        public Visibility IsFindCameraButtonVisible
        {
            get => _isFindCameraButtonVisible;
            set => SetProperty(ref _isFindCameraButtonVisible, value);
        }

        public bool CanCloseDialog()
        {
            return _canCloseDialog;
        }

        public void OnDialogClosed()
        {
            // Storeの監視登録破棄
            _unsubscriber.Dispose();
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            string selectedMac;
            // A missing or empty "mac" parameter means add mode.
            if (!string.IsNullOrEmpty(parameters.GetValue<string>("mac")))
            {
                selectedMac = parameters.GetValue<string>("mac");
                _cameraCount = parameters.GetValue<int>("count");
                // The entry is matched on both the MAC address and the slot number passed by the
                // opener.
                var targetState = _store.GetState().ApplicationState.CameraList.Entity
                                        .SingleOrDefault(c => c.MacAddress == selectedMac && c.CameraCount == _cameraCount);
                CameraName = targetState.CameraName;
                IPv4Address = targetState.HostName;
                UserName = targetState.UserName;
                Password = targetState.Password;
                // IsSSL is set before the ports because its setter resets PortNo; the stored ports
                // are written afterwards and win.
                IsSSL = targetState.IsSsl;
                PortNo = targetState.PortNo.ToString();
                RTSPportNo = targetState.RTSPPortNo.ToString();
                Title = Resources.editCamera;
                _doesEditCamera = true;
                IsFindCameraButtonVisible = Visibility.Collapsed;
                // Credentials were loaded before IsGuest. For a guest they stay in the fields, but
                // UpdateUserPasswordEnabled disables them and dispatch sends empty strings.
                IsGuest = targetState.IsGuest;
                _selectedCameraMacAddress = targetState.MacAddress;
                UpdateUserPasswordEnabled();
            }
            else
            {
                Title = Resources.addCamera;
                IsFindCameraButtonVisible = Visibility.Visible;
            }

        }

        /// <summary>
        /// Null, empty or non-integer text fails. 80 passes only without SSL and 443 only with it;
        /// any other value must lie in 1024 to 65535. Examples: "80" with SSL fails, "8080" passes
        /// either way, and "-1" parses but fails the range.
        /// </summary>
        private bool CanUsePortNo(string portNo)
        {
            if (string.IsNullOrEmpty(portNo))
            {
                return false;
            }

            if (!int.TryParse(portNo, out var port))
            {
                return false;
            }

            if (port == HttpPort && IsSSL == false)
            {
                return true;
            }

            if (port == HttpsPort && IsSSL)
            {
                return true;
            }

            if (port >= PortRangeMin && port <= PortRangeMax || string.IsNullOrEmpty(portNo))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same shape as CanUsePortNo without the SSL branch: "554" or any value from 1024 to 65535
        /// passes, so "600" or "80" fails.
        /// </summary>
        private bool CanUseRTSPPortNo(string portNo)
        {
            if (string.IsNullOrEmpty(portNo))
            {
                return false;
            }

            if (!int.TryParse(portNo, out var port))
            {
                return false;
            }

            if (port == RTSPPort)
            {
                return true;
            }

            if (port >= PortRangeMin && port <= PortRangeMax || string.IsNullOrEmpty(portNo))
            {
                return true;
            }

            return false;
        }
        private void UpdateUserPasswordEnabled()
        {
            IsUserNameEnabled = !IsGuest;
            IsPasswordEnabled = !IsGuest;
        }

        /// <summary>
        ///     カメラ一覧検索ボタン押下時の処理
        /// </summary>
        private void OpenFindCameraDialog()
        {
            // Only an OK result with a non-empty "SelectedItem" replaces the address; cancelling
            // leaves the typed address as it was.
            _dialogService.ShowDialog(nameof(FindCameraDialog), null, dr =>
            {
                var ip4select = dr.Parameters.GetValue<string>("SelectedItem");
                if (dr.Result == ButtonResult.OK && !string.IsNullOrEmpty(ip4select))
                {
                    IPv4Address = ip4select;
                }
            });
        }

        /// <summary>
        ///     接続ボタン押下時の処理
        /// </summary>
        private void ApplyChangeIfValid()
        {
            // The connecting flag is set before dispatch, so a state change raised while the
            // action is processed is already treated as this attempt.
            ChangeIsCameraConnectingFlag(true);
            IsDialogEnabled = false;
            DispatchConnectAction();
        }

        /// <summary>
        ///     接続ボタン押下時のストアにアクションを通知する
        /// </summary>
        private void DispatchConnectAction()
        {
            if (_doesEditCamera)
            {
                // PortNo and RTSPportNo parse as uint here because the command runs only after
                // CanConnect accepted them as positive integers. Guests send empty credentials
                // even if the fields hold text.
                _store.Dispatch(new EditDialogConnectButtonClickedAction
                {
                    CameraName = CameraName,
                    IPv4Address = IPv4Address,
                    UserName = IsGuest ? String.Empty : UserName,
                    Password = IsGuest ? String.Empty : Password,
                    IsSSL = IsSSL,
                    Port = uint.Parse(PortNo),
                    RTSPportNo = uint.Parse(RTSPportNo),
                    IsGuest = IsGuest,
                    MacAddress = _selectedCameraMacAddress,
                    CameraCount = _cameraCount
                });
            }
            else
            {
                // Adds the camera into the lowest slot from 1 to 5 that has no camera, then stops.
                // With slots 1, 2 and 4 taken, the camera goes to slot 3; with all five taken,
                // nothing is dispatched.
                for (int cameraListCount = 1; cameraListCount <= 5; cameraListCount++)
                {
                    if (!_store.GetState().ApplicationState.CameraList.Entity.Any(c => c.CameraCount == cameraListCount))
                    {
                        _store.Dispatch(new ConnectButtonClickedAction
                        {
                            CameraName = CameraName,
                            IPv4Address = IPv4Address,
                            UserName = IsGuest ? String.Empty : UserName,
                            Password = IsGuest ? String.Empty : Password,
                            IsSSL = IsSSL,
                            Port = uint.Parse(PortNo),
                            RTSPportNo = uint.Parse(RTSPportNo),
                            IsGuest = IsGuest,
                            CameraCount = cameraListCount
                        });

                        break;
                    }
                }
            }
                
        }

        /// <summary>
        /// 接続中フラグに応じてマウスの形状を変更する
        /// </summary>
        private void ChangeIsCameraConnectingFlag(bool isCameraConnecting)
        {
            // Mouse.OverrideCursor applies to the whole application, so the wait cursor shows
            // everywhere until the flag is cleared.
            _isCameraConnecting = isCameraConnecting;
            if (_isCameraConnecting)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                _canCloseDialog = false;
            }
            else
            {
                Mouse.OverrideCursor = null;
                _canCloseDialog = true;
            }
        }

        /// <summary>
        /// Stateの変更通知を受け取る
        /// </summary>
        private void StateChanged()
        {
            // Runs on each store notification that passes the filter. Both checks can act in one
            // call: a matching camera closes the dialog, and any message unlocks the form and ends
            // the connecting state.
            State state = _store.GetState();

            DetectChanged<List<Camera>> cameraList = state.ApplicationState.CameraList;

            // 接続中のカメラが接続可能な状態になった場合
            if (cameraList.IsChanged && _isCameraConnecting)
            {
                // Connectable, Standby, SwitchStandby and SwitchIdle count as reached; a camera in
                // any other state keeps the dialog waiting.
                if (cameraList.Entity.Select(c => c).Any(c => IsValueMatched(c) && (c.State == CameraState.Connectable || c.State == CameraState.Standby
                          || c.State == CameraState.SwitchStandby || c.State == CameraState.SwitchIdle)))
                {
                    ChangeIsCameraConnectingFlag(false);
                    CloseDialog(true);
                }
            }

            // メッセージ受信通知の場合
            if (state.ApplicationState.Message.IsChanged)
            {
                // Any message notification ends the wait and re-enables the form, so the user can
                // change it and retry.
                IsDialogEnabled = true;
                ChangeIsCameraConnectingFlag(false);
            }
        }

        /// <summary>
        /// Compares the form with a stored camera on host, guest flag, SSL and HTTP port, and on
        /// user name and password only for non-guests. Camera name and RTSP port are not compared,
        /// so a camera that differs only in those still matches.
        /// </summary>
        private bool IsValueMatched(Camera camera)
        {
            var _isValueMatched = false;
            if (camera.HostName != IPv4Address)
            {
                return _isValueMatched;
            }

            if (camera.IsGuest != IsGuest)
            {
                return _isValueMatched;
            }

            if (camera.IsGuest == false)
            {
                if (camera.UserName != UserName || camera.Password != Password)
                {
                    return _isValueMatched;
                }
            }

            if (camera.IsSsl != IsSSL)
            {
                return _isValueMatched;
            }

            if (camera.PortNo != uint.Parse(PortNo))
            {
                return _isValueMatched;
            }

            _isValueMatched = true;
            return _isValueMatched;
        }

        private void CloseDialog(bool isOK = true)
        {
            // true yields ButtonResult.OK; the Cancel command passes false, which yields
            // ButtonResult.None.
            RequestClose?.Invoke(new DialogResult(isOK ? ButtonResult.OK : ButtonResult.None));
        }
    }
}
