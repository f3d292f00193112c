/*
 * Keeps one network camera's connection details, stream selection and control values in bindable
 * properties, and drives a native wrapper that installs a driver, starts and stops the RTSP
 * stream, and reads or writes pan, tilt, zoom, exposure, iris, brightness, white balance,
 * photometry and gain. A 1-second DispatcherTimer compares the Redux store's camera state with the
 * wrapper's stream status, installs the driver, starts the stream and turns status codes into
 * display text and error images. Once the driver is installed, a 500 ms timer polls the controls
 * and dispatches store actions for changes. UpdateCameraCtrl and that poll share a static lock and
 * the Driver*Value caches.
 */
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;
using WebCamDriver.Actions;
using WebCamDriver.Models.States;
using WebCamDriver.Properties;
using static WebCamDriver.Models.States.Exposure;

namespace WebCamDriver.ViewModels
{
    public class ObservableCamera : BindableBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so one lock is shared by every ObservableCamera instance: a control write-back
        /// on one camera and a control poll on another are serialized too, not only calls on the
        /// same camera.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Created per instance at construction and set to null by DisposeCameraControlWrapper,
        /// which is why every public method checks it for null before calling into the driver.
        /// </summary>
        private Wrapper.WrapperCameraControl wrapper = new Wrapper.WrapperCameraControl();
        /// <summary>
        /// The Redux store is read for the application camera list, the per-MAC information table
        /// and the speed/slow boundary list, and receives every change action that the control poll
        /// dispatches.
        /// </summary>
        private readonly IStore<State> _store;

        private string _macAddress;
        private string _state;
        private string _iPv4Address;
        private string _modelName;
        private string _cameraName;
        private string _userName;
        private string _password;
        private string _rtspdomain;   // RTSP ドメイン名（http://ipaddress:port/xxxx/media.amp?streamid=1  xxxxの部分）
        private string _rtspurl;      // RTSP URL（rtsp://ipaddress:port/xxxx/media.amp?streamid=1  xxxxの部分）
        private string _videoInfo;    // ビデオ情報（ストリームサイズ/FPS）
        private uint _portNum;        // ポート番号
        private uint _rtspPortNum;    // RTSPポート番号
        private bool _isGuest;        // 認証有無
        private bool _isSsl;          // SSL設定
        private bool _isControlEnabled;  // 操作可能状態
        private bool _isVideoEnabled;    // グリッドサムネイル表示
        private bool _isDriverInstalled; // ドライバインストール状態
        private bool _isStreamStarted;   // RTSPストリーム起動状態
        private bool _isInitializeStreamNeeded; // ストリーム起動フラグ

        // PTZ駆動中フラグ
        private bool _updatingPanFlag;
        /// <summary>
        /// UpdateCameraCtrl clears the flag for a control after the driver accepts a write and the
        /// value has been read back; the same holds for the auto-adjust flags below.
        /// </summary>
        private bool _updatingTiltFlag;
        private bool _updatingZoomFlag;

        // 自動調整中フラグ
        private bool _updatingExposureFlag;
        private bool _updatingIrisFlag;
        private bool _updatingBrightnessFlag;
        private bool _updatingWBFlag;
        private bool _updatingPhotometryFlag;
        private bool _updatingGainFlag;

        /// <summary>
        /// SetStreamStatus looks the selected stream up here with SingleOrDefault on StreamNumber,
        /// so two entries with the same number make that lookup throw, and a null list skips
        /// everything after the URL rebuild.
        /// </summary>
        private List<VideoStream> _streamInfo;        // ビデオストリーム情報
        private Dictionary<int, string> _streamComboBoxList;        // ビデオストリームコンボボックス
        private DelegateCommand<int?> _onComboBoxChanged;
        private int _comboBoxValue = 1; // 初期値（メインストリーム=1、サブストリーム=2）
        /// <summary>
        /// Snapshot of the shutter speed list length taken when a new shutter speed mode is
        /// dispatched; the poll compares the store's current length against it to see whether the
        /// list has been replaced yet.
        /// </summary>
        private int _exposureCount;
        /// <summary>
        /// Last shutter speed mode this class dispatched, starting at the enum's default; a
        /// dispatch happens only when the newly chosen mode differs from it.
        /// </summary>
        private ShutterSpeedMode _oldShutterSpeedMode;
        /// <summary>
        /// Set when a mode change is dispatched and cleared once a shutter speed value has been
        /// dispatched for the new list, so the exposure value sync is held back in between.
        /// </summary>
        private bool _isShutterSpeedModeChanged;

        /// <summary>
        /// Used together with MacAddress to find this camera in the store's camera list and
        /// information actions, passed to the driver install, and printed as the camera number in
        /// log lines.
        /// </summary>
        private int _cameraCount;

        /// <summary>
        /// Holds the stream's raw frame-rate figure, not frames per second: a StreamFrate of
        /// "30000" gives Fps 30000 while VideoInfo shows 30.00fps.
        /// </summary>
        private int _fps;
        private int _videoWidth;
        private int _videoHeight;


        #region コンボボックスの値

        /// <summary>
        /// These caches stay null until something assigns them; the poll compares a fresh driver
        /// reading only against a non-null cache, so a control whose cache is null never produces a
        /// change action.
        /// </summary>
        private int? _driverPanValue;
        private int? _driverTiltValue;
        private int? _driverZoomValue;
        /// <summary>
        /// The mode caches start at 1, which the poll treats as auto; a camera whose first reading
        /// reports 2 therefore triggers a manual-mode dispatch on the first poll.
        /// </summary>
        private int _driverExposureIsAuto = 1;
        private int? _driverExposureValue;
        private int _driverIrisIsAuto = 1;
        private int? _driverIrisValue;
        private int? _driverBrightnessValue;
        private int _driverWBIsAuto = 1;
        private int? _driverWBValue;
        private int? _driverPhotometryValue;
        private int _driverGainIsAuto = 1;
        private int? _driverGainValue;

        #endregion


        // WebViewのストリーム状態
        private int _streamStatus;

        // カメラのストリームチェック用タイマー
        private readonly DispatcherTimer _streamStatusTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };
        /// <summary>
        /// Not started by the constructor; InitializeDriver starts it, so controls are only polled
        /// after the driver has been installed, and DisposeCameraControlWrapper stops it again.
        /// </summary>
        private readonly DispatcherTimer _getCameraCtrlTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        /// <summary>
        /// The status timer clears this while video is streaming, thinned out, restarting or
        /// stopped by RTP, and sets it again for idle or error states.
        /// </summary>
        private bool _isComboboxEnabled = true;

        // カメラステータス
        private OnlineState _onlineState = OnlineState.NoMeeting;

        /// <summary>
        /// Takes the connection data from src and the RTSP path from rtspURL, then starts the
        /// status timer; the control timer is only wired up here and waits for InitializeDriver.
        /// </summary>
        public ObservableCamera(
            Camera src,
            IStore<State> store,
            string rtspURL)
        {
            this._store = store;

            // Called before any other wrapper method, as every later call in this class goes
            // through the same instance.
            wrapper.Initialize();   // Wrapper初期化

            CameraName = src.CameraName;
            // For disconnected states this conversion calls AllInitializeCameraCtrl, but
            // IsDriverInstalled is still false at this point, so no control request reaches the
            // driver.
            State = ConvertCameraStateToString(src.State);
            IPv4Address = src.HostName;
            MacAddress = src.MacAddress;
            ModelName = src.ModelName;
            CameraCount = src.CameraCount;
            UserName = src.UserName;
            Password = src.Password;
            PortNum = src.PortNo;
            RTSPPortNum = src.RTSPPortNo;
            IsGuest = src.IsGuest;
            IsSsl = src.IsSsl;
            RTSPDomain = rtspURL;
            // Appends stream number 1, matching the initial ComboBoxValue; SetStreamStatus later
            // rebuilds the same pattern with whatever stream number is selected.
            RTSPURL = $@"rtsp://{IPv4Address}:{RTSPPortNum}{RTSPDomain}1";


            // カメラのストリームチェック用タイマー初期化
            _streamStatusTimer.Tick += (s, e) => { this.GetStreamStatusTimer(); };
            // The first tick arrives after one interval, and every tick stops and restarts the
            // timer itself so handler runs never overlap.
            _streamStatusTimer.Start();

            _getCameraCtrlTimer.Tick += (s, e) => { GetCameraCtrlTimer(); };
        }

        #region プロパティ
        /// <summary>
        /// Store camera state recorded by the status timer on its last full pass; a value other
        /// than Connectable there makes the next pass stop any stale stream and dispatch an
        /// information fetch.
        /// </summary>
        public CameraState CameraStatus { get; set; }
        /// <summary>
        /// Prism's SetProperty stores the value and raises PropertyChanged only when it differs
        /// from the current one; every property below follows this pattern.
        /// </summary>
        public List<VideoStream> StreamInfo
        {
            get => _streamInfo;
            set => SetProperty(ref this._streamInfo, value);
        }

        public string VideoInfo
        {
            get { return _videoInfo; }
            set { SetProperty(ref this._videoInfo, value); }
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set { SetProperty(ref this._macAddress, value); }
        }
        public string State
        {
            get { return _state; }
            set { SetProperty(ref this._state, value); }
        }

        public string IPv4Address
        {
            get { return _iPv4Address; }
            set { SetProperty(ref this._iPv4Address, value); }
        }
        public string ModelName
        {
            get { return _modelName; }
            set { SetProperty(ref this._modelName, value); }
        }
        public string CameraName
        {
            get { return _cameraName; }
            set { SetProperty(ref this._cameraName, value); }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref this._userName, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref this._password, value); }
        }

        public uint PortNum
        {
            get { return _portNum; }
            set { SetProperty(ref this._portNum, value); }
        }

        public uint RTSPPortNum
        {
            get { return _rtspPortNum; }
            set { SetProperty(ref this._rtspPortNum, value); }
        }

        public bool IsGuest
        {
            get { return _isGuest; }
            set { SetProperty(ref this._isGuest, value); }
        }

        public bool IsSsl
        {
            get { return _isSsl; }
            set { SetProperty(ref this._isSsl, value); }
        }

        public bool IsControlEnabled
        {
            get { return _isControlEnabled; }
            set { SetProperty(ref this._isControlEnabled, value); }
        }

        public bool IsVideoEnabled
        {
            get { return _isVideoEnabled; }
            set { SetProperty(ref this._isVideoEnabled, value); }
        }

        public bool IsDriverInstalled
        {
            get { return _isDriverInstalled; }
            set { SetProperty(ref this._isDriverInstalled, value); }
        }

        public bool IsStreamStarted
        {
            get { return this._isStreamStarted; }
            set { SetProperty(ref this._isStreamStarted, value); }
        }

        public string RTSPDomain
        {
            get { return _rtspdomain; }
            set { SetProperty(ref this._rtspdomain, value); }
        }

        public string RTSPURL
        {
            get { return _rtspurl; }
            set { SetProperty(ref this._rtspurl, value); }
        }

        /// <summary>
        /// Setting this only stores the number; the URL and stream change happen when
        /// OnComboBoxChanged or the status timer calls SetStreamStatus, while SetStreamComboBoxList
        /// may move it to another valid key.
        /// </summary>
        public int ComboBoxValue
        {
            get { return _comboBoxValue; }
            set
            {
                SetProperty(ref this._comboBoxValue, value);
            }
        }

        public int CameraCount
        {
            get { return _cameraCount; }
            set { SetProperty(ref this._cameraCount, value); }
        }

        public int Fps
        {
            get { return _fps; }
            set { SetProperty(ref this._fps, value); }
        }

        public int VideoWidth
        {
            get { return _videoWidth; }
            set { SetProperty(ref this._videoWidth, value); }
        }

        public int VideoHeight
        {
            get { return _videoHeight; }
            set { SetProperty(ref this._videoHeight, value); }
        }

        public Dictionary<int, string> StreamComboBoxList
        {
            get => _streamComboBoxList;
            set => SetProperty(ref this._streamComboBoxList, value);
        }


        public bool IsComboboxEnabled
        {
            get { return _isComboboxEnabled; }
            set { SetProperty(ref this._isComboboxEnabled, value); }
        }

        /// <summary>
        /// Set by the status timer when a disconnected camera has streaming video turned off, and
        /// cleared by SetStreamStatus once width, height and fps have been pushed to the wrapper.
        /// </summary>
        public bool IsInitializeStreamNeeded
        {
            get { return _isInitializeStreamNeeded; }
            set { SetProperty(ref this._isInitializeStreamNeeded, value); }
        }

        #region カメラコントロール情報

        /// <summary>
        /// Last value read from or accepted by the driver; the poll dispatches an action only when
        /// a new reading differs from this cache, and then updates the cache so the same change is
        /// sent once.
        /// </summary>
        public int? DriverPanValue
        {
            get => this._driverPanValue;
            set => SetProperty(ref this._driverPanValue, value);
        }

        public int? DriverTiltValue
        {
            get => this._driverTiltValue;
            set => SetProperty(ref this._driverTiltValue, value);
        }

        public int? DriverZoomValue
        {
            get => this._driverZoomValue;
            set => SetProperty(ref this._driverZoomValue, value);
        }

        public int? DriverExposureValue
        {
            get => this._driverExposureValue;
            set => SetProperty(ref this._driverExposureValue, value);
        }

        public int? DriverIrisValue
        {
            get => this._driverIrisValue;
            set => SetProperty(ref this._driverIrisValue, value);
        }

        public int? DriverBrightnessValue
        {
            get => this._driverBrightnessValue;
            set => SetProperty(ref this._driverBrightnessValue, value);
        }

        public int? DriverWBValue
        {
            get => this._driverWBValue;
            set => SetProperty(ref this._driverWBValue, value);
        }

        public int? DriverPhotometryValue
        {
            get => this._driverPhotometryValue;
            set => SetProperty(ref this._driverPhotometryValue, value);
        }

        public int? DriverGainValue
        {
            get => this._driverGainValue;
            set => SetProperty(ref this._driverGainValue, value);
        }


        #endregion

        #region 項目駆動中フラグ

        public bool UpdatingPanFlag
        {
            get => this._updatingPanFlag;
            set => SetProperty(ref this._updatingPanFlag, value);
        }

        public bool UpdatingTiltFlag
        {
            get => this._updatingTiltFlag;
            set => SetProperty(ref this._updatingTiltFlag, value);
        }

        public bool UpdatingZoomFlag
        {
            get => this._updatingZoomFlag;
            set => SetProperty(ref this._updatingZoomFlag, value);
        }

        public bool UpdatingExposureFlag
        {
            get => this._updatingExposureFlag;
            set => SetProperty(ref this._updatingExposureFlag, value);
        }

        public bool UpdatingIrisFlag
        {
            get => this._updatingIrisFlag;
            set => SetProperty(ref this._updatingIrisFlag, value);
        }

        public bool UpdatingBrightnessFlag
        {
            get => this._updatingBrightnessFlag;
            set => SetProperty(ref this._updatingBrightnessFlag, value);
        }

        public bool UpdatingWBFlag
        {
            get => this._updatingWBFlag;
            set => SetProperty(ref this._updatingWBFlag, value);
        }

        public bool UpdatingPhotometryFlag
        {
            get => this._updatingPhotometryFlag;
            set => SetProperty(ref this._updatingPhotometryFlag, value);
        }

        public bool UpdatingGainFlag
        {
            get => this._updatingGainFlag;
            set => SetProperty(ref this._updatingGainFlag, value);
        }


        #endregion

        // WebViewのストリーム状態
        public int StreamStatus
        {
            get => this._streamStatus;
            set => SetProperty(ref this._streamStatus, value);
        }

        // exposure mode
        public int DriverExposureIsAuto
        {
            get => this._driverExposureIsAuto;
            set => SetProperty(ref this._driverExposureIsAuto, value);
        }

        // iris mode
        public int DriverIrisIsAuto
        {
            get => this._driverIrisIsAuto;
            set => SetProperty(ref this._driverIrisIsAuto, value);
        }
        // whitebalance mode
        public int DriverWBIsAuto
        {
            get => this._driverWBIsAuto;
            set => SetProperty(ref this._driverWBIsAuto, value);
        }
        // gain mode
        public int DriverGainIsAuto
        {
            get => this._driverGainIsAuto;
            set => SetProperty(ref this._driverGainIsAuto, value);
        }

        public OnlineState OnlineState
        {
            get => _onlineState;
            set => SetProperty(ref this._onlineState, value);
        }

        /// <summary>
        /// Compared against the store's ShutterSpeedList length to decide when a new mode's list
        /// has arrived.
        /// </summary>
        public int ExposureCount
        {
            get => _exposureCount;
            set => SetProperty(ref this._exposureCount, value);
        }

        public ShutterSpeedMode OldShutterSpeedMode
        {
            get => _oldShutterSpeedMode;
            set => SetProperty(ref this._oldShutterSpeedMode, value);
        }

        public bool ShutterSpeedModeChanged
        {
            get => _isShutterSpeedModeChanged;
            set => SetProperty(ref this._isShutterSpeedModeChanged, value);
        }

        #endregion


        #region コマンド

        // コンボボックス(サブストリーム) 値変更コマンド
        public DelegateCommand<int?> OnComboBoxChanged
        {
            get
            {
                // Created once on first access, with a CanExecute that accepts any argument;
                // picking a different stream number stores it and calls SetStreamStatus(true),
                // which rebuilds the URL and restarts the stream, while re-picking the current
                // number does nothing.
                return _onComboBoxChanged ?? (_onComboBoxChanged = new DelegateCommand<int?>(
                    value =>
                    {
                        if (ComboBoxValue != value)
                        {
                            ComboBoxValue = (int)value;
                            SetStreamStatus(true);
                        }
                    },
                    _ => true));
            }
        }

        #endregion

        // カメラのステータスを表示文言に変換する
        public string ConvertCameraStateToString(CameraState state)
        {
            // Initial and any unrecognised state return this empty string, so the display State
            // becomes blank for them.
            string retVal = string.Empty;

            switch (state)
            {
                // オンライン
                case CameraState.Connectable:
                    retVal = Resources.connectable;
                    break;
                // 符号確認待ち、スイッチ確認待ち、スイッチ快適、オフライン
                case CameraState.Standby:
                case CameraState.SwitchStandby:
                case CameraState.SwitchIdle:
                case CameraState.Unconnectable:
                    // Sends 0 for all nine controls; each call only reaches the driver when it has
                    // been installed, so during construction this has no effect.
                    AllInitializeCameraCtrl(0);
                    // 接続エラー
                    retVal = Resources.connectionError;
                    break;
                case CameraState.Initial:
                    break;

                // 不正なステータス
                default:
                    // Unknown states are only logged; no control is reset and the empty string is
                    // returned.
                    Logger.Error($"Camera No.{CameraCount} | Invalid status ({state})");
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Keeps only the streams whose format equals a format reported by the wrapper for decoder
        /// index 0 and labels them for the combo box. With list {1:"h264", 2:"h264"} and one
        /// decoder reporting "h264", the result is {1:"H.264(1)", 2:"H.264(2)"}. If ComboBoxValue
        /// was 3 it becomes 1 and the method returns true; it returns false when the selection
        /// already exists, the list is empty, or the wrapper is null.
        /// </summary>
        public bool SetStreamComboBoxList(Dictionary<int, string> list)
        {
            bool retVal = false;
            if (wrapper == null)
            {
                // Without a wrapper the existing combo box list and selection stay untouched.
                return retVal;
            }

            Dictionary<int, string> dic = new Dictionary<int, string>();
            int count = wrapper.GetDecoderCount(0);
            foreach (KeyValuePair<int, string> stream in list)
            {
                // Every stream is matched against every decoder, so if two decoder entries report
                // the same format, the same key is added twice and Dictionary.Add throws
                // ArgumentException.
                for (int i = 0; i < count; i++)
                {
                    string format = wrapper.GetDecoderFormat(0, i);
                    if (stream.Value == format)
                    {
                        string value = ConvertStringToVideoStreamType(stream.Value, stream.Key);
                        dic.Add(stream.Key, value);
                    }
                }
            }
            // Replaced even when no stream matched, which leaves the combo box empty.
            StreamComboBoxList = dic;

            // The fallback takes the lowest stream number. With no decodable stream the selection
            // is kept, as there is none to move it to.
            if (null != StreamComboBoxList && StreamComboBoxList.Any() && !StreamComboBoxList.Any(l => l.Key == ComboBoxValue))
            {
                ComboBoxValue = StreamComboBoxList.Keys.Min();
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Does nothing before InitializeDriver has run or after DisposeCameraControlWrapper, as
        /// both the wrapper and the installed flag are checked.
        /// </summary>
        public void InitializeCameraCtrl(Wrapper.ENUM_CAMERACONTROL function, int isEnabled)
        {
            if (wrapper != null && IsDriverInstalled)
            {
                wrapper.InitializeCameraCtrl(function, isEnabled);
            }
        }


        /// <summary>
        /// Runs its body once per install: the flag makes later calls from each status tick no-ops.
        /// The flag is set before the wrapper call, so if wrapper.InitializeDriver throws, the flag
        /// stays true, the control timer is not started and later calls do not retry.
        /// </summary>
        public void InitializeDriver()
        {
            if (false == IsDriverInstalled)
            {
                try
                {
                    // The wait cursor is reset in finally, so it is cleared even when the driver
                    // call throws.
                    Mouse.OverrideCursor = Cursors.Wait;

                    IsDriverInstalled = true;
                    wrapper.InitializeDriver(CameraCount);

                    // Control polling only begins here, after the driver exists, because every
                    // poll read goes through GetCameraCtrl's installed check.
                    _getCameraCtrlTimer.Start();

                    Logger.Info($"Install Driver Camera No.{CameraCount}");
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// The log line prints the VideoWidth, VideoHeight and Fps properties rather than the
        /// arguments; SetStreamStatus assigns those properties to the same values before calling.
        /// </summary>
        public void InitializeStreaming(int videoWidth, int videoHeight, int fps)
        {
            if (wrapper != null)
            {
                wrapper.InitializeStreaming(videoWidth, videoHeight, fps);
                Logger.Info($"Camera No.{CameraCount} | (Width={VideoWidth}, Height={VideoHeight}, fps={Fps})");
            }
        }


        /// <summary>
        /// When the wrapper is null or the driver not installed, value and isAuto keep what the
        /// caller passed in; the poll passes 0, so its readings are 0 in that case.
        /// </summary>
        public void GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL function, ref int value, ref int isAuto)
        {
            if (wrapper != null && IsDriverInstalled)
            {
                wrapper.GetCameraCtrl(function, ref value, ref isAuto);
            }
        }


        /// <summary>
        /// Rebuilds the URL for the selected stream, then, if that stream is found and its rate and
        /// size parse, shows something like "1920x1080 / 30.00fps" for StreamFrate "30000" and
        /// StreamSize "1920x1080", pushes width, height and the raw rate to the wrapper and clears
        /// IsInitializeStreamNeeded. A missing stream or unparsable rate or size stops after the
        /// URL rebuild and leaves the flag set.
        /// </summary>
        public void SetStreamStatus(bool isComboBoxValueChanged)
        {
            RTSPURL = $@"rtsp://{IPv4Address}:{RTSPPortNum}{RTSPDomain}{ComboBoxValue}";
            if (StreamInfo != null)
            {
                var v = StreamInfo.SingleOrDefault(s => s.StreamNumber == ComboBoxValue);
                if (v != null)
                {
                    if (double.TryParse(v.StreamFrate, out double fpsValue))
                    {
                        // Division by 1000 is done in double, so "29970" shows as 29.97fps while
                        // Fps keeps the truncated raw figure 29970.
                        var fps = fpsValue / 1000;
                        VideoInfo = $"{v.StreamSize} / {fps:F2}fps";
                        Fps = (int)fpsValue;

                        // Splits on the letter x; a size such as "1280x720" yields width 1280 and
                        // height 720.
                        var size = v.StreamSize.Split("x");
                        if (int.TryParse(size[0], out int width) &&
                            int.TryParse(size[1], out int height))
                        {
                            // カメラサイズ・fps変更
                            VideoWidth = width;
                            VideoHeight = height;
                            InitializeStreaming(VideoWidth, VideoHeight, Fps);
                            IsInitializeStreamNeeded = false;

                            if (isComboBoxValueChanged)
                            {
                                // StartStream does nothing while IsStreamStarted is true, so the
                                // stop must come first for the new URL to be used.
                                StopStream();
                                StartStream();
                            }

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns false without a wrapper or installed driver, true without writing when the
        /// display State shows a disconnected label, true after a successful write with the cache
        /// refreshed, and false when the wrapper reports 0. Refreshing the cache from a read-back
        /// means the next poll sees no difference and dispatches nothing for this change.
        /// </summary>
        public bool UpdateCameraCtrl(
            Wrapper.ENUM_CAMERACONTROL enumCameraControl,
            int value, int isAuto, int capability, int min, int max)
        {
            if (wrapper == null || !IsDriverInstalled)
            {
                return false;
            }

            // カメラ未接続の場合はStreamStatusチェックスレッドで反映される。
            if (State == Resources.standby ||
                State == Resources.switchStandby ||
                State == Resources.connectionError ||
                State == Resources.switchIdle)
            {
                return true;
            }

            if (
                wrapper.UpdateCameraCtrl(
                    enumCameraControl,
                    value,
                    isAuto,
                    capability,
                    min,
                    max) != 0)
            {
                // Holds the lock shared with GetCameraCtrlTimer so a poll's compare-and-dispatch
                // sequence cannot interleave with this cache refresh.
                lock (_lockObject)
                {
                    // The read-back replaces the requested value with what the driver reports, and
                    // only exposure, iris, white balance and gain also store the returned mode.
                    int getIsAuto = 0;
                    int getValue = 0;
                    switch (enumCameraControl)
                    {
                        case Wrapper.ENUM_CAMERACONTROL.ENUM_PAN:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_PAN, ref getValue, ref getIsAuto);
                            DriverPanValue = getValue;
                            UpdatingPanFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_TILT:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_TILT, ref getValue, ref getIsAuto);
                            DriverTiltValue = getValue;
                            UpdatingTiltFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_ZOOM:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_ZOOM, ref getValue, ref getIsAuto);
                            DriverZoomValue = getValue;
                            UpdatingZoomFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE, ref getValue, ref getIsAuto);
                            DriverExposureValue = getValue;
                            DriverExposureIsAuto = getIsAuto;
                            UpdatingExposureFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS, ref getValue, ref getIsAuto);
                            DriverIrisValue = getValue;
                            DriverIrisIsAuto = getIsAuto;
                            UpdatingIrisFlag = false;
                            break;
                        case Wrapper.ENUM_CAMERACONTROL.ENUM_BRIGHTNESS:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_BRIGHTNESS, ref getValue, ref getIsAuto);
                            DriverBrightnessValue = getValue;
                            UpdatingBrightnessFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE, ref getValue, ref getIsAuto);
                            DriverWBValue = getValue;
                            DriverWBIsAuto = getIsAuto;
                            UpdatingWBFlag = false;
                            break;
                        case Wrapper.ENUM_CAMERACONTROL.ENUM_PHOTOMETRY:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_PHOTOMETRY, ref getValue, ref getIsAuto);
                            DriverPhotometryValue = getValue;
                            UpdatingPhotometryFlag = false;
                            break;

                        case Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN:
                            GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN, ref getValue, ref getIsAuto);
                            DriverGainValue = getValue;
                            DriverGainIsAuto = getIsAuto;
                            UpdatingGainFlag = false;
                            break;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Guarded by IsStreamStarted so repeated status ticks start the stream once; the
        /// credentials and application name go to the wrapper with the current RTSPURL.
        /// </summary>
        public void StartStream()
        {
            if (wrapper != null && false == IsStreamStarted)
            {
                wrapper.StartStream(RTSPURL, Resources.applicationName, UserName, Password);
                IsStreamStarted = true;
                Logger.Info($"Camera No.{CameraCount}, rtsp={RTSPURL}");
            }
        }

        /// <summary>
        /// Calls the wrapper even when no stream is running, then marks the stream stopped so the
        /// next StartStream connects again.
        /// </summary>
        public void StopStream()
        {
            if (wrapper != null)
            {
                wrapper.StopStream();
                IsStreamStarted = false;
                Logger.Info($"Camera No.{CameraCount}");
            }

        }

        /// <summary>
        /// Skipped before the driver is installed, so error images written from the status timer on
        /// its early passes never reach the driver.
        /// </summary>
        public void WriteErrorImage(string appname, int errCode, string errTitle, string errDetail)
        {

            if (wrapper != null && IsDriverInstalled)
            {
                wrapper.WriteErrorImage(appname, errCode, errTitle, errDetail);
                Logger.Info($"Camera No.{CameraCount} | appname={appname}, errCode={errCode}, errTitle={errTitle}, errDetail={errDetail}");
            }
        }


        /// <summary>
        /// Clears the installed flag first so any call still arriving finds the driver gone, stops
        /// both timers, stops the stream before disposing the wrapper, then drops it; a second call
        /// only clears the flag and stops the timers.
        /// </summary>
        public void DisposeCameraControlWrapper()
        {
            IsDriverInstalled = false;
            _getCameraCtrlTimer.Stop();
            _streamStatusTimer.Stop();

            if (wrapper != null)
            {
                StopStream();
                wrapper.Dispose();
                wrapper = null;
                Logger.Info($"Driver uninstalled, Camera No.{CameraCount}");
            }
        }


        /// <summary>
        /// Applies the same enable value to all nine controls in this fixed order; each call is
        /// skipped while the driver is not installed.
        /// </summary>
        public void AllInitializeCameraCtrl(int isEnable)
        {
            if (wrapper != null)
            {
                Wrapper.ENUM_CAMERACONTROL[] sourceArray = new Wrapper.ENUM_CAMERACONTROL[]
                {
                    Wrapper.ENUM_CAMERACONTROL.ENUM_PAN,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_TILT,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_ZOOM,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_BRIGHTNESS,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_PHOTOMETRY,
                    Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN,
                };

                for (int i = 0; i < sourceArray.Length; i++)
                {
                    InitializeCameraCtrl(sourceArray[i], isEnable);
                }
            }
        }


        private void GetStreamStatusTimer()
        {
            try
            {
                // 処理が終わるまでタイマーストップ
                _streamStatusTimer.Stop();

                if (wrapper == null)
                {
                    // Returning here still runs finally, so the timer keeps ticking and logs this
                    // error every second.
                    Logger.Error($"Camera No.{CameraCount} | WrapperCameraControl Instance is null");
                    return;
                }

                // カメラ状態取得
                var camera = _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == MacAddress && c.CameraCount == CameraCount);
                var cameraState = camera?.State;
                if (null == cameraState)
                {
                    Logger.Error($"Camera No.{CameraCount} | ApplicationState::Camera State is null");
                    return;
                }

                // ストリーム状態取得
                var retVal = wrapper.GetStreamStatus();

                // YAML取得前に処理をさせないための処理
                if (cameraState != CameraState.Connectable)
                {
                    // A disconnected camera with no live or thinned-out stream is shown offline,
                    // gets the offline error image and leaves the stream untouched; CameraStatus
                    // records the state so the next connectable pass takes the transition branch.
                    if (retVal != OnStreamStatus && retVal != ThinOutStatus)
                    {
                        IsComboboxEnabled = true;
                        State = ConvertCameraStateToString((CameraState)cameraState);
                        OnlineState = OnlineState.NoMeeting;
                        // オフライン（ビデオストリームなし）
                        StreamStatus = OfflineStatus;
                        WriteErrorImage(
                            Resources.applicationName,
                            OfflineStatus,
                            Resources.connectionError,
                            Resources.err_OfflineDetail);

                        CameraStatus = (CameraState)cameraState;

                        return;
                    }
                    else if (false == camera.IsVideoEnabled)
                    {
                        IsComboboxEnabled = true;
                        IsInitializeStreamNeeded = true;
                        State = ConvertCameraStateToString((CameraState)cameraState);
                        OnlineState = OnlineState.NoMeeting;
                        // オフライン
                        StreamStatus = OfflineStatus;
                        WriteErrorImage(
                            Resources.applicationName,
                            StopRtpStatus,
                            Resources.connectionError,
                            Resources.err_OfflineDetail);
                        IsStreamStarted = false;
                        CameraStatus = (CameraState)cameraState;

                        return;
                    }
                }

                // A disconnected camera with a live stream falls through to here as well; this
                // branch runs when the previous full pass did not record Connectable.
                if (CameraStatus != CameraState.Connectable)
                {
                    if (retVal != OnStreamStatus && retVal != ThinOutStatus)
                    {
                        // A stale connection is stopped unless it is currently live or thinned
                        // out, so StartStream below can reconnect.
                        StopStream();
                    }

                    // Asks the store to fetch this camera's information again, which supplies the
                    // stream list used below.
                    _store.Dispatch(new FetchInformationAsyncAction { MacAddress = MacAddress, CameraCount = CameraCount });
                }

                // Only the first call installs the driver and starts the control timer; later
                // ticks pass through.
                InitializeDriver();

                // ストリーム開始
                if (IsInitializeStreamNeeded)
                {
                    // The indexer throws KeyNotFoundException when no information entry exists for
                    // this MAC address yet.
                    var info = _store.GetState().InformationState.CameraInformationTable[MacAddress];
                    // Returning here skips the CameraStatus update, so the next tick still sees a
                    // non-connectable previous state and dispatches another information fetch
                    // until the stream list arrives.
                    if (0 == info.StreamList.Entity.Stream.Count())
                    {
                        // ストリーム情報がない場合は処理なし
                        return;
                    }

                    // Passes false because StartStream on the next line connects; asking for a
                    // restart here would stop and start twice.
                    SetStreamStatus(false);
                }

                StartStream();

                // Recorded before the unchanged-status check so the transition branch above runs
                // once per reconnect.
                CameraStatus = (CameraState)cameraState;

                // Display state, error images and logging only change when the wrapper status
                // differs from the last one handled.
                if (retVal == StreamStatus)
                {
                    return;
                }

                switch (retVal)
                {
                    // オンライン
                    case OnlineStatus:
                        // Idle online camera: stream selection is allowed and no meeting is shown.
                        IsComboboxEnabled = true;
                        State = Resources.connectable;
                        OnlineState = OnlineState.NoMeeting;
                        break;

                    // ビデオ中
                    case OnStreamStatus:
                        // Video is being consumed, so the stream selector is locked and the state
                        // shows a meeting.
                        IsComboboxEnabled = false;
                        State = Resources.connectable;
                        OnlineState = OnlineState.Meeting;
                        break;

                    // 映像間引き
                    case ThinOutStatus:
                        // Thinned-out video is shown as Skip, also locks the selector and is the
                        // only transition logged here.
                        IsComboboxEnabled = false;
                        State = Resources.connectable;
                        OnlineState = OnlineState.Skip;
                        Logger.Info($"Camera No.{CameraCount} | StatusChanged {StreamStatus} to {retVal}(Skip)");
                        break;

                    // カメラエラー
                    case OtherErrorStatus:
                        // Each error case below writes an error image with its own status code and
                        // detail text, so the driver output shows the reason.
                        IsComboboxEnabled = true;
                        State = Resources.error;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            OtherErrorStatus,
                            Resources.error,
                            Resources.err_OtherErrorDetail);
                        break;

                    // オフライン（不可視）
                    case OfflineStatus:
                        IsComboboxEnabled = true;
                        State = Resources.connectionError;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            OfflineStatus,
                            Resources.connectionError,
                            Resources.err_OfflineDetail);

                        break;

                    // 認証失敗
                    case AuthorizationFailedStatus:
                        IsComboboxEnabled = true;
                        State = Resources.rtspAuthoorizationError;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            AuthorizationFailedStatus,
                            Resources.rtspAuthoorizationError,
                            Resources.err_AuthorizationFailedDetail);

                        break;

                    // 接続拒否
                    case ConnectionRefusedStatus:
                        IsComboboxEnabled = true;
                        State = Resources.connectionExceedError;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            ConnectionRefusedStatus,
                            Resources.connectionExceedError,
                            Resources.err_ConnectionRefusedDetail);

                        break;

                    // リスタート
                    case RestartStatus:
                        // Unlike the other errors, a restart locks the selector.
                        IsComboboxEnabled = false;
                        State = Resources.error;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            RestartStatus,
                            Resources.error,
                            Resources.err_RestartDetail);

                        break;

                    // Shows the generic error label but writes the image with the connection-error
                    // title and offline detail.
                    case StopRtpStatus:
                        IsComboboxEnabled = false;
                        State = Resources.error;
                        OnlineState = OnlineState.NoMeeting;
                        WriteErrorImage(
                            Resources.applicationName,
                            StopRtpStatus,
                            Resources.connectionError,
                            Resources.err_OfflineDetail);

                        break;
                    // Unknown codes change nothing on screen but are still stored in StreamStatus
                    // below, so the same code is not handled again.
                    default: break;
                }

                // 最後にStatusを更新
                StreamStatus = retVal;
            }
            finally
            {
                // Restarting in finally keeps polling alive after an early return; an exception
                // thrown above still propagates after this runs.
                _streamStatusTimer.Start();
            }
        }


        /// <summary>
        /// Polls every control once per tick and dispatches a store action for each difference from
        /// the caches. Mode checks reuse one isAuto variable, so each mode check must stay right
        /// after the read of its own control: the exposure, iris, white balance and gain checks
        /// each see the mode from the read just before them. Exceptions are logged and polling
        /// continues.
        /// </summary>
        private void GetCameraCtrlTimer()
        {
            try
            {
                // 処理が終わるまでタイマーストップ
                _getCameraCtrlTimer.Stop();

                if (wrapper == null)
                {
                    Logger.Error($"Camera No.{CameraCount} | WrapperCameraControl Instance is null");
                    return;
                }

                // ロック
                lock (_lockObject)
                {
                    int isAuto = 0;
                    int driverValue = 0;

                    // Throws KeyNotFoundException when no information entry exists for this MAC
                    // address; the catch below logs it and the next tick tries again.
                    var camera = _store.GetState().InformationState.CameraInformationTable[MacAddress];

                    // Pan
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_PAN, ref driverValue, ref isAuto);
                    // 値が変化した場合
                    if (DriverPanValue != null && driverValue != (int)DriverPanValue)
                    {
                        Logger.Info($"Camera No.{CameraCount} | " +
                               $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_PAN)}, " +
                               $"ChangedValue {DriverPanValue} to {driverValue}");

                        // Dispatch first, then cache, so a change is sent exactly once and the
                        // next poll sees equal values.
                        _store.Dispatch(new PanValueChangedAction { MacAddress = MacAddress, Value = driverValue, CameraCount = CameraCount });
                        DriverPanValue = driverValue;
                    }

                    // Tilt
                    int driverTiltValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_TILT, ref driverTiltValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverTiltValue != null && driverTiltValue != (int)DriverTiltValue)
                    {

                        Logger.Info($"Camera No.{CameraCount} | " +
                               $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_TILT)}, " +
                               $"ChangedValue {DriverTiltValue} to {driverTiltValue}");

                        // アクションを発行（ワンショット）
                        _store.Dispatch(new TiltValueChangedAction { MacAddress = MacAddress, Value = driverTiltValue, CameraCount = CameraCount });
                        DriverTiltValue = driverTiltValue;
                    }

                    // Zoom
                    int driverZoomValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_ZOOM, ref driverZoomValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverZoomValue != null && driverZoomValue != (int)DriverZoomValue)
                    {


                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_ZOOM)}, " +
                               $"ChangedValue {DriverZoomValue} to {driverZoomValue}");

                        // アクションを発行（ワンショット）
                        _store.Dispatch(new ZoomValueChangedAction { MacAddress = MacAddress, Value = driverZoomValue, CameraCount = CameraCount });
                        DriverZoomValue = driverZoomValue;
                    }

                    // Exposure
                    int exposureValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE, ref exposureValue, ref isAuto);

                    // A reported 1 dispatches Auto; 2 runs the speed/slow selection below; any
                    // other reading leaves the cache unchanged, so it is re-evaluated on every
                    // poll.
                    if (DriverExposureIsAuto != isAuto)
                    {
                        // data 1:自動露出 2:マニュアル
                        if (isAuto == 1)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                    $"ChangedValue {DriverExposureIsAuto} to {isAuto}(auto)");

                            // アクションを発行（ワンショット）
                            _store.Dispatch(new ExposureShutterSpeedModeChangedAction { MacAddress = MacAddress, Mode = ShutterSpeedMode.Auto, CameraCount = CameraCount });
                            DriverExposureIsAuto = isAuto;
                            OldShutterSpeedMode = ShutterSpeedMode.Auto;
                        }

                        // スピード×スロー
                        else if (isAuto == 2)
                        {
                            // The boundary is looked up by the camera's ClearScanMin key; when no
                            // entry matches, SingleOrDefault yields the default element and its
                            // Value is the default for its type.
                            var boundaryList = _store.GetState().ApplicationState.BoundaryOfSpeedAndSlow.Entity;
                            // 速度×速い／速度×遅い境界の値
                            var currentClearScanMin = camera.ClearScanMin.Entity;
                            var clearScanMinValue = boundaryList.SingleOrDefault(l => l.Key == currentClearScanMin).Value;
                            var shutterSpeedMode = camera.Exposure.Entity.CurrentShutterSpeedMode;

                            // When the store mode is not SpeedAndSlow, exposure at or below the
                            // boundary picks Slow and above it picks Speed: with boundary 100,
                            // exposure 100 gives Slow and 101 gives Speed.
                            if (shutterSpeedMode != ShutterSpeedMode.SpeedAndSlow)
                            {
                                // 遅い側へ切り替える
                                if (clearScanMinValue >= exposureValue)
                                {
                                    Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                    $"mode -> ShutterSpeedMode.Slow");
                                    shutterSpeedMode = ShutterSpeedMode.Slow;
                                }
                                else
                                {
                                    // 速い側へ切り替える
                                    Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                    $"mode -> ShutterSpeedMode.Speed");
                                    shutterSpeedMode = ShutterSpeedMode.Speed;
                                }
                            }

                            // The list length is captured before the mode action so later polls
                            // can tell when the store has replaced the shutter speed list for the
                            // new mode.
                            if (shutterSpeedMode != OldShutterSpeedMode)
                            {
                                ExposureCount = camera.Exposure.Entity.ShutterSpeedList.Count();
                                // アクションを発行（ワンショット）
                                _store.Dispatch(new ExposureShutterSpeedModeChangedAction { MacAddress = MacAddress, Mode = shutterSpeedMode, CameraCount = CameraCount });
                                OldShutterSpeedMode = shutterSpeedMode;
                                ShutterSpeedModeChanged = true;
                            }

                            DriverExposureIsAuto = isAuto;
                        }
                    }

                    // 値が変化した場合
                    if (DriverExposureValue != null && exposureValue != (int)DriverExposureValue)
                    {
                        // Repeats the mode choice for a changed exposure value, because a value
                        // crossing the boundary while in manual mode must switch between Speed and
                        // Slow too.
                        var boundaryList = _store.GetState().ApplicationState.BoundaryOfSpeedAndSlow.Entity;
                        // 速度×速い／速度×遅い境界の値
                        var currentClearScanMin = camera.ClearScanMin.Entity;
                        var clearScanMinValue = boundaryList.SingleOrDefault(l => l.Key == currentClearScanMin).Value;
                        var shutterSpeedMode = camera.Exposure.Entity.CurrentShutterSpeedMode;

                        if (shutterSpeedMode != ShutterSpeedMode.SpeedAndSlow)
                        {
                            // 遅い側へ切り替える
                            if (clearScanMinValue >= exposureValue)
                            {
                                Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                $"mode -> ShutterSpeedMode.Slow");
                                shutterSpeedMode = ShutterSpeedMode.Slow;
                            }
                            else
                            {
                                // 速い側へ切り替える
                                Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                $"mode -> ShutterSpeedMode.Speed");
                                shutterSpeedMode = ShutterSpeedMode.Speed;
                            }
                        }

                        if (shutterSpeedMode != OldShutterSpeedMode)
                        {
                            ExposureCount = camera.Exposure.Entity.ShutterSpeedList.Count();
                            // アクションを発行（ワンショット）
                            _store.Dispatch(new ExposureShutterSpeedModeChangedAction { MacAddress = MacAddress, Mode = shutterSpeedMode, CameraCount = CameraCount });
                            OldShutterSpeedMode = shutterSpeedMode;
                            ShutterSpeedModeChanged = true;
                        }

                        // After a mode change, the shutter speed is only sent once the store's
                        // list length differs from the snapshot, the snapshot was 0, or the mode
                        // is SpeedAndSlow. With a snapshot of 10 and a list still of 10, nothing
                        // is sent and the cache keeps the old value, so the next poll retries;
                        // once the list has 12 entries the value is sent.
                        if (ShutterSpeedModeChanged)
                        {
                            if (
                                (ExposureCount == 0) ||
                                (ExposureCount != camera.Exposure.Entity.ShutterSpeedList.Count()) ||
                                (shutterSpeedMode == ShutterSpeedMode.SpeedAndSlow)
                            )
                            {

                                Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                $"ChangedValue {DriverExposureValue} to {exposureValue}");

                                // Picks the list entry closest to the driver value, taking the
                                // earlier one on ties: list [100, 250, 500] with 300 gives 250,
                                // list [200, 400] with 300 gives 200. An empty list makes Min
                                // throw, which the catch below logs.
                                var exposureListMin = camera.Exposure.Entity.ShutterSpeedList.Min(c => Math.Abs(c - exposureValue));

                                _store.Dispatch(new ExposureShutterSpeedChangedAction
                                {
                                    MacAddress = MacAddress,
                                    ShutterSpeedValue = camera.Exposure.Entity.ShutterSpeedList.First(c => Math.Abs(c - exposureValue) == exposureListMin),
                                    CameraCount = CameraCount
                                });
                                DriverExposureValue = exposureValue;
                                // Cleared only after a value is sent for the new list, ending the
                                // hold on exposure value sync.
                                ShutterSpeedModeChanged = false;
                            }
                        }
                        else
                        {
                            // Without a pending mode change, the nearest list entry is sent right
                            // away.
                            Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_EXPOSURE)}, " +
                                $"ChangedValue {DriverExposureValue} to {exposureValue}");

                            // アクションを発行（ワンショット）
                            var exposureListMin = camera.Exposure.Entity.ShutterSpeedList.Min(c => Math.Abs(c - exposureValue));

                            _store.Dispatch(new ExposureShutterSpeedChangedAction
                            {
                                MacAddress = MacAddress,
                                ShutterSpeedValue = camera.Exposure.Entity.ShutterSpeedList.First(c => Math.Abs(c - exposureValue) == exposureListMin),
                                CameraCount = CameraCount
                            });
                            DriverExposureValue = exposureValue;
                        }
                    }

                    // Iris
                    int irisValue = 0;
                    int convIrisValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS, ref irisValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverIrisValue != null && irisValue != (int)DriverIrisValue)
                    {
                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS)}, " +
                               $"ChangedValue {DriverIrisValue} to {irisValue}");

                        // The first and last list entries are used as the ends of the driver's 0
                        // to 100 scale.
                        var irisListMin = camera.Iris.Entity.IrisList.FirstOrDefault();
                        var irisListMax = camera.Iris.Entity.IrisList.LastOrDefault();

                        // When the last entry is 65535, a driver value of 100 maps straight to it,
                        // and other values scale over 99 steps between the first and
                        // second-to-last entries. List [20, ..., 80, 65535] with value 50 gives 60
                        // * 50 / 99 + 20 = 50.
                        if (irisListMax == 65535)
                        {
                            // 99% + 65535
                            if (irisValue != 100)
                            {
                                var target = camera.Iris.Entity.IrisList.Count() - 2;
                                irisListMax = camera.Iris.Entity.IrisList[target];
                                convIrisValue = CalcDriverToWebView99Percent(irisValue, irisListMin, irisListMax);
                            }
                            else
                            {
                                convIrisValue = 65535;
                            }
                        }
                        else
                        {
                            // 100 %
                            convIrisValue = CalcDriverToWebViewPercent(irisValue, irisListMin, irisListMax);
                        }

                        // The converted value is snapped to the nearest list entry, the earlier
                        // one on ties, before dispatch.
                        var irisListMinCal = camera.Iris.Entity.IrisList.Min(c => Math.Abs(c - convIrisValue));

                        _store.Dispatch(new IrisChangedAction
                        {
                            MacAddress = MacAddress,
                            IrisValue = camera.Iris.Entity.IrisList.First(c => Math.Abs(c - convIrisValue) == irisListMinCal),
                            CameraCount = CameraCount
                        });
                        DriverIrisValue = irisValue;
                    }

                    // アイリスモードの更新
                    if (DriverIrisIsAuto != isAuto)
                    {
                        if (isAuto == 1)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS)}, " +
                                    $"ChangedValue {DriverIrisIsAuto} to {isAuto}(auto)");

                            // アクションを発行（ワンショット）
                            _store.Dispatch(new IrisModeChangedAction { MacAddress = MacAddress, Mode = Iris.IrisMode.Auto, CameraCount = CameraCount });
                            DriverIrisIsAuto = isAuto;
                        }
                        else if (isAuto == 2)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_IRIS)}, " +
                                    $"ChangedValue {DriverIrisIsAuto} to {isAuto}(manual)");

                            _store.Dispatch(new IrisModeChangedAction { MacAddress = MacAddress, Mode = Iris.IrisMode.Manual, CameraCount = CameraCount });
                            DriverIrisIsAuto = isAuto;
                        }
                    }

                    // 露出補正値
                    int driverBrightnessValue = 0;
                    // The brightness reading is sent unchanged as the exposure compensation value.
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_BRIGHTNESS, ref driverBrightnessValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverBrightnessValue != null && driverBrightnessValue != (int)DriverBrightnessValue)
                    {

                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_BRIGHTNESS)}, " +
                               $"ChangedValue {DriverBrightnessValue} to {driverBrightnessValue}");
                        // アクションを発行（ワンショット）
                        _store.Dispatch(new CompensationChangedAction { MacAddress = MacAddress, ExposureCompensationValue = driverBrightnessValue, CameraCount = CameraCount });
                        DriverBrightnessValue = driverBrightnessValue;
                    }

                    // ホワイトバランス
                    int wbValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE, ref wbValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverWBValue != null && wbValue != (int)DriverWBValue)
                    {
                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE)}, " +
                               $"ChangedValue {DriverWBValue} to {wbValue}");

                        // kelvin値を画面値に変換
                        var wbListMin = camera.WhiteBalance.Entity.ColorTemperatureValueList.Min(c => Math.Abs(c - wbValue));

                        _store.Dispatch(new ColorTemperatureChangedAction
                        {
                            MacAddress = MacAddress,
                            Value = camera.WhiteBalance.Entity.ColorTemperatureValueList.First(c => Math.Abs(c - wbValue) == wbListMin),
                            CameraCount = CameraCount
                        });
                        DriverWBValue = wbValue;
                    }
                    // ホワイトバランスモード
                    if (DriverWBIsAuto != isAuto)
                    {
                        if (isAuto == 1)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE)}, " +
                                    $"ChangedValue {DriverWBIsAuto} to {isAuto}(auto)");

                            var action = new WhiteBaranceModeChangedAction
                            {
                                MacAddress = MacAddress,
                                Value = "auto",
                                CameraCount = CameraCount
                            };
                            _store.Dispatch(action);
                            DriverWBIsAuto = isAuto;
                        }
                        else if (isAuto == 2)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_WHITEBALANCE)}, " +
                                    $"ChangedValue {DriverWBIsAuto} to {isAuto}(kelvin)");

                            var action = new WhiteBaranceModeChangedAction
                            {
                                MacAddress = MacAddress,
                                Value = "kelvin",
                                CameraCount = CameraCount
                            };
                            _store.Dispatch(action);
                            DriverWBIsAuto = isAuto;
                        }
                    }

                    // 測光モードのチェック
                    int photometryValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_PHOTOMETRY, ref photometryValue, ref isAuto);
                    // 値が変化した場合
                    if (DriverPhotometryValue != null && photometryValue != (int)DriverPhotometryValue)
                    {

                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_PHOTOMETRY)}, " +
                               $"ChangedValue {DriverPhotometryValue} to {photometryValue}");

                        // Readings other than 0 and 1 convert to null and are still dispatched and
                        // cached.
                        _store.Dispatch(new PhotometryChangedAction { MacAddress = MacAddress, Value = ConvertPhotometryValueToString(photometryValue), CameraCount = CameraCount });
                        DriverPhotometryValue = photometryValue;
                    }

                    // ゲイン
                    int driverGainValue = 0;
                    GetCameraCtrl(Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN, ref driverGainValue, ref isAuto);

                    // 値が変化した場合
                    if (DriverGainValue != null && driverGainValue != (int)DriverGainValue)
                    {
                        Logger.Info($"Camera No.{CameraCount} | " +
                                $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN)}, " +
                               $"ChangedValue {DriverGainValue} to {driverGainValue}");
                        // アクションを発行（ワンショット）
                        _store.Dispatch(new GainChangedAction { MacAddress = MacAddress, GainValue = driverGainValue, CameraCount = CameraCount });
                        DriverGainValue = driverGainValue;
                    }
                    // ゲインモードのチェック
                    if (DriverGainIsAuto != isAuto)
                    {
                        if (isAuto == 1)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN)}, " +
                                    $"ChangedValue {DriverGainIsAuto} to {isAuto}(auto)");

                            // アクションを発行（ワンショット）
                            _store.Dispatch(new GainModeChangedAction { MacAddress = MacAddress, Mode = Gain.GainMode.Auto, CameraCount = CameraCount });
                            DriverGainIsAuto = isAuto;
                        }
                        else if (isAuto == 2)
                        {
                            Logger.Info($"Camera No.{CameraCount} | " +
                                    $"{Enum.GetName(typeof(Wrapper.ENUM_CAMERACONTROL), Wrapper.ENUM_CAMERACONTROL.ENUM_GAIN)}, " +
                                    $"ChangedValue {DriverGainIsAuto} to {isAuto}(manual)");

                            _store.Dispatch(new GainModeChangedAction { MacAddress = MacAddress, Mode = Gain.GainMode.Manual, CameraCount = CameraCount });
                            DriverGainIsAuto = isAuto;
                        }
                    }
                }

            }
            catch (System.IO.IOException ex)
            {
                Logger.Error("IOException: " + ex.Message);
            }
            catch (System.Runtime.CompilerServices.RuntimeWrappedException ex)
            {
                Logger.Error("RuntimeWrappedException: " + ex.Message);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception: " + ex.Message);
            }
            finally
            {
                _getCameraCtrlTimer.Start();
            }
        }


        #region 計算

        /// <summary>
        /// Integer arithmetic with the multiplication done first, so the result truncates toward
        /// zero: range 0 to 255 with value 33 gives 255 * 33 / 100 = 84.
        /// </summary>
        private int CalcDriverToWebViewPercent(int irisValue, int irisMin, int irisMax)
        {
            var retVal = (((irisMax - irisMin) * irisValue / 100) + irisMin);

            return retVal;
        }

        /// <summary>
        /// Same formula over 99 steps, so value 99 lands exactly on irisMax: range 20 to 80 with
        /// value 99 gives 60 * 99 / 99 + 20 = 80.
        /// </summary>
        private int CalcDriverToWebView99Percent(int irisValue, int irisMin, int irisMax)
        {
            var retVal = (((irisMax - irisMin) * irisValue / 99) + irisMin);

            return retVal;

        }

        #endregion

        #region コンバート

        /// <summary>
        /// Only "h264" gets a readable label carrying the stream number, e.g. stream 2 becomes
        /// "H.264(2)"; any other format shows "Unknown".
        /// </summary>
        private string ConvertStringToVideoStreamType(string input, int count)
        {
            string retVal;

            if (input == "h264")
            {
                retVal = $"H.264({count})";
            }
            else
            {
                retVal = "Unknown";
            }

            return retVal;
        }


        /// <summary>
        /// Maps 0 to "center" and 1 to "backlight"; any other number returns null.
        /// </summary>
        private string ConvertPhotometryValueToString(int input)
        {
            string retVal = null;
            switch (input)
            {
                case 0:
                    retVal = "center";
                    break;
                case 1:
                    retVal = "backlight";
                    break;
                default:
                    break;
            }

            return retVal;
        }

        #endregion

        #region 定数

        // カメラ状態
        private const int OnlineStatus = 0;          // カメラ状態:Online
        /// <summary>
        /// Codes returned by wrapper.GetStreamStatus and kept in StreamStatus; non-negative values
        /// mean the camera is reachable, and the same numbers are passed as error codes to
        /// WriteErrorImage.
        /// </summary>
        private const int OnStreamStatus = 1;        // カメラ状態:OnStream
        private const int ThinOutStatus = 2;         // カメラ状態:ThinOut

        // カメラエラー状態
        private const int OtherErrorStatus = -1;           // そのほかのエラー
        /// <summary>
        /// Also assigned to StreamStatus directly when the store reports the camera as
        /// disconnected, without waiting for the wrapper to report it.
        /// </summary>
        private const int OfflineStatus = -2;              // オフライン
        private const int AuthorizationFailedStatus = -3;  // 認証失敗
        private const int ConnectionRefusedStatus = -4;    // 接続拒否
        private const int RestartStatus = -5;              // リスタート
        private const int StopRtpStatus = -6;              // RTPストリームストップ

        // デコードタイプ
        private const int _decodeType_Video = 0;           // ビデオのデコードタイプ

        #endregion
    }
}
