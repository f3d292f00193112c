/*
 * Defines the abstract contract for talking to one camera. Requests are built as Query objects and
 * sent through the session and ExecuteCommand methods over the shared HttpCommunication. Replies
 * are classified by the Contain…Header checks, and typed settings are pulled from the key/value
 * dictionary of an information response by the Contain/Extract/TryExtract methods. Subclasses
 * supply every protocol-specific key string and parser. The base class adds the pan/tilt/zoom
 * key-to-AbstractItem mapping and URL building from Host, PortNo and IsSsl, so those properties
 * must be set before any URL is built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WebCamDriver.Models.States;
using static WebCamDriver.Models.States.Exposure;
using static WebCamDriver.Models.States.Gain;
using static WebCamDriver.Models.States.Iris;
using static WebCamDriver.Models.States.Standby;
using static WebCamDriver.Models.States.WhiteBalance;

namespace WebCamDriver.Models.Middlewares
{
    /// <summary>
    /// Base type held by CameraProtocolFactory's cache. Each instance carries both its connection
    /// settings (credentials, host, port, MAC) and the protocol logic for one camera, so one object
    /// represents one connected camera.
    /// </summary>
    public abstract class CameraProtocol
    {
        /// <summary>Webview用:パン回転キー文字列</summary>
        public abstract string PanKey { get; }
        /// <summary>Webview用:最小パン回転角度キー文字列</summary>
        public abstract string MinimumPanKey { get; }
        /// <summary>Webview用:最大パン回転角度キー文字列</summary>
        public abstract string MaximumPanKey { get; }
        /// <summary>Webview用:チルト回転キー文字列</summary>
        public abstract string TiltKey { get; }
        /// <summary>Webview用:最小チルト回転角度キー文字列</summary>
        public abstract string MinimumTiltKey { get; }
        /// <summary>Webview用:最大チルト回転角度キー文字列</summary>
        public abstract string MaximumTiltKey { get; }
        /// <summary>Webview用:ズームキー文字列</summary>
        public abstract string ZoomKey { get; }
        /// <summary>Webview用:最小ズーム倍率キー文字列</summary>
        public abstract string MinimumZoomKey { get; }
        /// <summary>Webview用:最大ズーム倍率キー文字列</summary>
        public abstract string MaximumZoomKey { get; }
        /// <summary>Webview用:パン最小回転速度キー文字列</summary>
        public abstract string MinimumPanSpeedKey { get; }
        /// <summary>Webview用:パン最大回転速度キー文字列</summary>
        public abstract string MaximumPanSpeedKey { get; }
        /// <summary>Webview用:チルト最小回転速度キー文字列</summary>
        public abstract string MinimumTiltSpeedKey { get; }
        /// <summary>Webview用:チルト最大回転速度キー文字列</summary>
        public abstract string MaximumTiltSpeedKey { get; }
        /// <summary>Webview用:ズーム最小回転速度キー文字列</summary>
        public abstract string MinimumZoomSpeedKey { get; }
        /// <summary>Webview用:ズーム最大回転速度キー文字列</summary>
        public abstract string MaximumZoomSpeedKey { get; }
        /// <summary>Webview用:ホワイトバランスモード取得キー文字列</summary>
        public abstract string WhiteBalanceModeKey { get; }
        /// <summary>Webview用:色温度の値取得キー文字列</summary>
        public abstract string ColorTemperatureValueKey { get; }
        /// <summary>Webview用:色温度の値のリスト取得キー文字列</summary>
        public abstract string ColorTemperatureValueListKey { get; }
        /// <summary>Webview用:クリアズームキー文字列</summary>
        public abstract string ClearScanMinKey { get; }
        /// <summary>Webview用:スタンバイ状態を取得キー文字列</summary>
        public abstract string StandbyKey { get; }

        /// <summary>Webview用:パン用キー文字列</summary>
        public static readonly string InfoKeyPan = "pan";
        /// <summary>Webview用:チルト用キー文字列</summary>
        public static readonly string InfoKeyTilt = "tilt";
        /// <summary>Webview用:ズーム用キー文字列</summary>
        public static readonly string InfoKeyZoom = "zoom";

        /// <summary>
        /// Session lifecycle and command sending all return the raw FetchResult. Callers decide
        /// what the reply means with ContainStandbyHeader, ContainErrorHeader,
        /// ContainUnknownConnectionIdErrorHeader and the other header checks declared below, which
        /// take that same FetchResult.
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> OpenSession();
        public abstract Task<HttpCommunication.FetchResult> OpenVideoLessSession();
        /// <summary>
        /// CameraProtocolFactory awaits this on a protocol it has just replaced in its cache, so an
        /// implementation must cope with being closed while a newer instance for the same camera is
        /// already in use.
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> CloseSession();
        /// <summary>
        /// Sends a Query built by one of the Create…Query methods; the HttpContent overload is for
        /// commands that also carry a request body.
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> ExecuteCommand(Query query);
        public abstract Task<HttpCommunication.FetchResult> ExecuteCommand(Query query, HttpContent content);

        /// <summary>
        /// Each Create…Query method returns a Query value that is handed to ExecuteCommand to reach
        /// the camera. Query.ToString turns it into the command-and-parameters part of the URL.
        /// </summary>
        public abstract Query CreatePowerOnQuery();

        public abstract Query CreateStandbyQuery();

        /// <summary>
        /// Pan, tilt and zoom targets are plain ints. Their limits are reported by the camera under
        /// MinimumPanKey/MaximumPanKey, MinimumTiltKey/MaximumTiltKey and
        /// MinimumZoomKey/MaximumZoomKey in an information response.
        /// </summary>
        public abstract Query CreateControlPanQuery(int pan);

        public abstract Query CreateControlTiltQuery(int tilt);

        public abstract Query CreateControlZoomQuery(int zoom);

        public abstract Query CreateChangeExposureShutterSpeedQuery(int value);

        public abstract Query CreateChangeColorTemperatureQuery(int kelvin);

        public abstract Query CreateChangeExposureGainQuery(int value);

        public abstract Query CreateChangeExposureCompensationQuery(int value);

        public abstract Query CreateChangeExposureIrisQuery(int value);

        /// <summary>
        /// Photometry and white balance changes take raw strings rather than the Photometry and
        /// WhiteBalance.Mode types that TryExtractPhotometry and TryExtractWhiteBalance return.
        /// Callers therefore supply the protocol's own value text.
        /// </summary>
        public abstract Query CreateChangePhotometryQuery(string value);

        public abstract Query CreateChangeWhiteBaranceQuery(string value);

        /// <summary>
        /// The three mode setters take the same GainMode, IrisMode and ShutterSpeedMode enums that
        /// TryExtractGain, TryExtractIris and TryExtractShutterSpeed output. A mode read from the
        /// camera can therefore be passed straight back.
        /// </summary>
        public abstract Query CreateChangeExposureGainModeQuery(GainMode value);

        public abstract Query CreateChangeExposureIrisModeQuery(IrisMode value);

        public abstract Query CreateChangeExposureShutterSpeedModeQuery(ShutterSpeedMode mode);

        /// <summary>Clearzoom最小値を取得するキー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="value">Clearzoom最小値</param>
        /// <returns>含まれている場合True</returns>
        public abstract bool TryExtractClearScanMinValue(Dictionary<string, string> infoValues, out string value);

        /// <summary>
        /// Fetches camera information; the Dictionary&lt;string, string&gt; that the
        /// Contain/Extract/TryExtract methods parse is the key/value form of such a response.
        /// </summary>
        public abstract Task<IInformationResult> GetInformation();
        public abstract Task<GetCameraStateResult> GetCameraState();

        /// <summary>通信プロトコル種別を取得する</summary>
        /// <returns>通信プロトコル種別</returns>
        public abstract ProtocolType GetProtocolType();

        /// <summary>
        /// Credentials; CameraProtocolFactory copies them here and, unless IsGuest is set, also
        /// into the HttpCommunication it creates.
        /// </summary>
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string Host { get; set; }
        /// <summary>
        /// HTTP transport shared by every request of this protocol; the synchronous factory path
        /// gives it a 12-second timeout before storing the protocol.
        /// </summary>
        public HttpCommunication Http { get; set; }
        /// <summary>
        /// Concatenated with a camera count to form CameraProtocolFactory's cache key, so the MAC
        /// string must be stable for a camera between connections.
        /// </summary>
        public string MacAddress { get; set; }

        public bool IsIPv6 { get; set; }

        public string IpAddressV6 { get; set; }

        public string ModelName { get; set; }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Chooses http or https in ToUrlString via GetScheme.
        /// </summary>
        public bool IsSsl { get; set; }

        /// <summary>
        /// Written into every URL by ToUrlString, even when it equals the scheme's default port.
        /// </summary>
        public uint PortNo { get; set; }

        /// <summary>
        /// When true, CameraProtocolFactory builds HttpCommunication with its parameterless
        /// constructor, so no user name or password is attached to requests.
        /// </summary>
        public bool IsGuest { get; set; }

        //PTZ Offsetのキー文字列を返す
        public IEnumerable<string> GetAbstractItemKeys()
        {
            // Yields the nine position and range keys in a fixed order (pan, tilt, zoom, each as
            // current, minimum, maximum). Each property is read from the subclass only when the
            // enumeration reaches it, and every string yielded is one that KeyToEnum accepts.
            yield return PanKey;
            yield return MinimumPanKey;
            yield return MaximumPanKey;
            yield return TiltKey;
            yield return MinimumTiltKey;
            yield return MaximumTiltKey;
            yield return ZoomKey;
            yield return MinimumZoomKey;
            yield return MaximumZoomKey;
        }

        /// <summary>
        /// Reverse of GetAbstractItemKeys: compares the key against each subclass key string in the
        /// same order and returns the matching AbstractItem.
        /// </summary>
        public AbstractItem KeyToEnum(string key)
        {
            // String == compares by ordinal value, so case must match exactly. If a subclass
            // returns the same string for two properties, the earlier check wins. A null key
            // matches only if one of the properties itself returns null.
            if (key == PanKey) { return AbstractItem.PanKey; }
            if (key == MinimumPanKey) { return AbstractItem.MinimumPanKey; }
            if (key == MaximumPanKey) { return AbstractItem.MaximumPanKey; }
            if (key == TiltKey) { return AbstractItem.TiltKey; }
            if (key == MinimumTiltKey) { return AbstractItem.MinimumTiltKey; }
            if (key == MaximumTiltKey) { return AbstractItem.MaximumTiltKey; }
            if (key == ZoomKey) { return AbstractItem.ZoomKey; }
            if (key == MinimumZoomKey) { return AbstractItem.MinimumZoomKey; }
            if (key == MaximumZoomKey) { return AbstractItem.MaximumZoomKey; }
            // Any key outside the nine pan/tilt/zoom keys, including the speed, white balance and
            // standby keys, ends here with ArgumentException.
            throw new System.ArgumentException("unknown key. : " + key);
        }


        /// <summary>StandbyHeaderが含まれているかを判定する</summary>
        /// <param name="result">リクエスト結果情報</param>
        /// <returns>StandbyHeaderが含まれている場合True</returns>
        public abstract bool ContainStandbyHeader(HttpCommunication.FetchResult result);

        /// <summary>Switching to Standby (Heater On) Headerが含まれているかを判定する</summary>
        /// <param name="result">リクエスト結果情報</param>
        /// <returns>Switching to Standby (Heater On)が含まれている場合True</returns>
        public abstract bool ContainSwitchStandbyHeader(HttpCommunication.FetchResult result);

        /// <summary>Switching to Idle (Heater Off) Headerが含まれているかを判定する</summary>
        /// <param name="result">リクエスト結果情報</param>
        /// <returns>Switching to Idle (Heater Off)が含まれている場合True</returns>
        public abstract bool ContainSwitchIdleHeader(HttpCommunication.FetchResult result);

        /// <summary>Errorが含まれているかを判定する</summary>
        /// <param name="result">リクエスト結果情報</param>
        /// <returns>Errorが含まれている場合True</returns>
        public abstract bool ContainErrorHeader(HttpCommunication.FetchResult result);

        /// <summary>Unknown Connection IDが含まれているかを判定する</summary>
        /// <param name="result">リクエスト結果情報</param>
        /// <returns>Unknown Connection IDが含まれている場合True</returns>
        public abstract bool ContainUnknownConnectionIdErrorHeader(HttpCommunication.FetchResult result);

        /// <summary>選択中Pan最大回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Pan最大回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainPanSpeedMaxKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Pan最大回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Pan最大回転速度</returns>
        public abstract int ExtractPanSpeedMax(Dictionary<string, string> infoValues);

        /// <summary>選択中Pan最小回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Pan最小回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainPanSpeedMinKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Pan最小回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Pan最小回転速度</returns>
        public abstract int ExtractPanSpeedMin(Dictionary<string, string> infoValues);

        /// <summary>選択中Tilt最大回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Tilt最大回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainTiltSpeedMaxKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Tilt最大回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Tilt最大回転速度</returns>
        public abstract int ExtractTiltSpeedMax(Dictionary<string, string> infoValues);

        /// <summary>選択中Tilt最小回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Tilt最小回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainTiltSpeedMinKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Tilt最小回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Tilt最小回転速度</returns>
        public abstract int ExtractTiltSpeedMin(Dictionary<string, string> infoValues);

        /// <summary>選択中Zoom最大回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Zoom最大回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainZoomSpeedMaxKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Zoom最大回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Zoom最大回転速度</returns>
        public abstract int ExtractZoomSpeedMax(Dictionary<string, string> infoValues);

        /// <summary>選択中Zoom最小回転速度キー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>Zoom最小回転速度キー文字列が含まれている場合True</returns>
        public abstract bool ContainZoomSpeedMinKey(Dictionary<string, string> infoValues);

        /// <summary>Webview用:選択中Zoom最小回転速度を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>選択中Zoom最小回転速度</returns>
        public abstract int ExtractZoomSpeedMin(Dictionary<string, string> infoValues);

        /// <summary>スタンバイ状態を表示するキー文字列が含まれているかを判定する</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>スタンバイ状態を表示するキー文字列が含まれている場合True</returns>
        public abstract bool ContainsStandbyKey(Dictionary<string, string> infoValues);

        /// <summary>スタンバイ状態を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <returns>スタンバイ状態</returns>
        public abstract Status ExtractStandbyStatus(Dictionary<string, string> infoValues);

        /// <summary>カメラへのアクセスの際、使用するセッションIdを抽出する。</summary>
        /// <returns>セッションId</returns>
        public abstract string GetSessionId();

        /// <summary>露出補正値を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">現在値</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <returns>露出補正値が存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractExposureCompensation(Dictionary<string, string> infoValues, out int? current, out int? min, out int? max);

        /// <summary>絞りを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="mode">IRIS自動 or 手動</param>
        /// <param name="modeList">候補リスト</param>
        /// <param name="current">現在値</param>
        /// <param name="valueList">絞りリスト</param>
        /// <returns>絞りが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractIris(Dictionary<string, string> infoValues, out IrisMode? mode,
                                            out List<IrisMode> modeList, out int? current, out List<int> valueList);

        /// <summary>ゲインを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">現在値</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="mode">ゲイン自動 or 手動</param>
        /// <param name="list">ゲイン自動 or 手動リスト</param>
        /// <returns>ゲインが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractGain(Dictionary<string, string> infoValues, out int? current, out int? min,
                                            out int? max, out GainMode? mode, out List<GainMode> list);

        /// <summary>シャッタースピードを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="shutterCurrent">現在値</param>
        /// <param name="shutterList">シャッタースピードのリスト</param>
        /// <param name="mode">シャッタースピード自動 or 手動</param>
        /// <param name="list">シャッタースピード自動 or 手動リスト</param>
        /// <returns>シャッタースピードが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractShutterSpeed(Dictionary<string, string> infoValues, out int?  shutterCurrent,
                                                    out List<int> shutterList, out ShutterSpeedMode? mode, out List<ShutterSpeedMode> list);

        /// <summary>ホワイトバランスを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="mode">ホワイトバランスモード</param>
        /// <param name="value">色温度モード時の値</param>
        /// <param name="list">色温度モード時のリスト</param>
        /// <returns>ホワイトバランスが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractWhiteBalance(Dictionary<string, string> infoValues, out Mode? mode,
                                                    out int? value, out List<int> list);

        /// <summary>ストリーム数を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="count">ストリーム数</param>
        /// <returns>配列値が存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractStreamCount(Dictionary<string, string> infoValues, out int? count);

        /// <summary>画像サイズおよびストリームタイプを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">画像サイズおよびストリームタイプ</param>
        /// <param name="count">ストリーム数</param>
        /// <returns>画像サイズおよびストリームタイプが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractStream(Dictionary<string, string> infoValues, out List<VideoStream> current, int? count);

        /// <summary>ストリームタイプを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">画像サイズおよびストリームタイプ</param>
        /// <returns>ストリームタイプが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractStreamType(Dictionary<string, string> infoValues, out List<VideoStream> current);

        /// <summary>表示サイズを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">画像サイズおよびストリームタイプ</param>
        /// <returns>画像サイズおよびストリームタイプが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractStreamSize(Dictionary<string, string> infoValues, out List<VideoStream> current);

        /// <summary>フレームレートを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="current">フレームレート</param>
        /// <returns>画像サイズおよびストリームタイプが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractStreamFrate(Dictionary<string, string> infoValues, out List<VideoStream> current);

        /// <summary>シーンを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="mode">自動 or 手動</param>
        /// <returns>シーンが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractShootingMode(Dictionary<string, string> infoValues, out ShootingMode? mode);

        /// <summary>測光モードを抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="photometry">測光モード</param>
        /// <returns>測光モードが存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractPhotometry(Dictionary<string, string> infoValues, out Photometry photometry);

        /// <summary>赤外動作状態を抽出する。</summary>
        /// <param name="infoValues">カメラ情報取得のレスポンス</param>
        /// <param name="mode">赤外動作状態</param>
        /// <returns>赤外動作状態が存在した場合はTrueを、存在しなかった場合はFalseを返す</returns>
        public abstract bool TryExtractInfraredMode(Dictionary<string, string> infoValues, out InfraredState mode);

        /// <summary>
        /// One Random per protocol instance, created with the object and available only to
        /// subclasses.
        /// </summary>
        protected System.Random R { get; } = new System.Random();

        /// <summary>通信プロトコル種別の列挙型</summary>
        public enum ProtocolType { WEBVIEW }

        /// <summary>
        /// A command path plus optional parameters. ToString produces the text that ToUrlString
        /// appends after the path segment.
        /// </summary>
        public class Query
        {
            public string Command { get; set; }

            public IDictionary<string, string> Parameters { get; set; }

            public override string ToString()
            {
                // Pairs are written as key=value and joined with '&' in the dictionary's
                // enumeration order, with keys and values inserted as they stand. For example
                // {a:1, b:2} gives "a=1&b=2". A null value gives "a=", and both a null and an
                // empty dictionary give an empty string.
                var par = ReferenceEquals(Parameters, null)
                            ? string.Empty
                            : string.Join("&", Parameters.Select(p => string.Join("=", p.Key, p.Value)).ToArray());
                // With no parameters the bare Command is returned, so no dangling '?' appears.
                // Otherwise Command "cmd" with the example above becomes "cmd?a=1&b=2".
                return (par == string.Empty) ? Command : string.Join("?", Command, par);
            }
        }

        protected static string GetScheme(bool isSSL)
        {
            return isSSL ? "https://" : "http://";
        }

        protected static string[] SplitLine(string src)
        {
            // Splits on CR, LF or CRLF. Because empty entries are removed, a CRLF pair and any
            // blank lines leave no empty strings whichever separator matches first. A null input
            // returns null rather than an empty array, so callers must check for null.
            return src?.Split(new[] { "\r", "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Virtual so a subclass can lay out its URLs differently.
        /// </summary>
        protected virtual string ToUrlString(Query q, string path)
        {
            return string.Format("{0}{1}:{2}/{3}/{4}", GetScheme(IsSsl), Host, PortNo, path, q);
        }
    }
}
