namespace WebCamDriver.Properties {
    /// <summary>
    ///   指定された言語などに依存するローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスによって使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WebCamDriver.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての Resource Lookup
        ///   のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   アプリケーションバージョンを検索します。
        /// </summary>
        public static string aboutApplication {
            get {
                return ResourceManager.GetString("aboutApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションバージョン情報を検索します。
        /// </summary>
        public static string aboutApplicationMenu {
            get {
                return ResourceManager.GetString("aboutApplicationMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクセスを検索します。
        /// </summary>
        public static string access {
            get {
                return ResourceManager.GetString("access", resourceCulture);
            }
        }
        
        /// <summary>
        ///   追加を検索します。
        /// </summary>
        public static string add {
            get {
                return ResourceManager.GetString("add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラ追加を検索します。
        /// </summary>
        public static string addCamera {
            get {
                return ResourceManager.GetString("addCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   著作権表示を検索します。
        /// </summary>
        public static string allRightsReserved {
            get {
                return ResourceManager.GetString("allRightsReserved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IPCamera　Searcherを検索します。
        /// </summary>
        public static string applicationName {
            get {
                return ResourceManager.GetString("applicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラ情報を検索します。
        /// </summary>
        public static string cameraInfo {
            get {
                return ResourceManager.GetString("cameraInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ・カメラ一覧を検索します。
        /// </summary>
        public static string cameraList {
            get {
                return ResourceManager.GetString("cameraList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ・カメラ一覧（　登録台数：MAXを検索します。
        /// </summary>
        public static string cameraListNum {
            get {
                return ResourceManager.GetString("cameraListNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラ名を検索します。
        /// </summary>
        public static string cameraName {
            get {
                return ResourceManager.GetString("cameraName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （半角英数 15 文字以内）を検索します。
        /// </summary>
        public static string cameraNameSize {
            get {
                return ResourceManager.GetString("cameraNameSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセルを検索します。
        /// </summary>
        public static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じるを検索します。
        /// </summary>
        public static string close {
            get {
                return ResourceManager.GetString("close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   決定を検索します。
        /// </summary>
        public static string confirm {
            get {
                return ResourceManager.GetString("confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続を検索します。
        /// </summary>
        public static string connect {
            get {
                return ResourceManager.GetString("connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続可 を検索します。
        /// </summary>
        public static string connectable {
            get {
                return ResourceManager.GetString("connectable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Guestユーザー接続 を検索します。
        /// </summary>
        public static string connectGuestUser {
            get {
                return ResourceManager.GetString("connectGuestUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続エラーを検索します。
        /// </summary>
        public static string connectionError {
            get {
                return ResourceManager.GetString("connectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続エラー 接続数超えを検索します。
        /// </summary>
        public static string connectionExceedError {
            get {
                return ResourceManager.GetString("connectionExceedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Copyrightを検索します。
        /// </summary>
        public static string copyright {
            get {
                return ResourceManager.GetString("copyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除を検索します。
        /// </summary>
        public static string delete {
            get {
                return ResourceManager.GetString("delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   転送先アドレスを検索します。
        /// </summary>
        public static string destinationAddress {
            get {
                return ResourceManager.GetString("destinationAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集を検索します。
        /// </summary>
        public static string edit {
            get {
                return ResourceManager.GetString("edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラ編集を検索します。
        /// </summary>
        public static string editCamera {
            get {
                return ResourceManager.GetString("editCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証に失敗しました。ユーザー名とパスワードを確認してください。を検索します。
        /// </summary>
        public static string err_AuthorizationFailedDetail {
            get {
                return ResourceManager.GetString("err_AuthorizationFailedDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   1台以上のカメラにて配信中のため、終了できません。を検索します。
        /// </summary>
        public static string err_cannotCloseWhileStreaming {
            get {
                return ResourceManager.GetString("err_cannotCloseWhileStreaming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録されたアカウント以外ではサービス切替えは出来ません。を検索します。
        /// </summary>
        public static string err_canNotConnectGuestUser {
            get {
                return ResourceManager.GetString("err_canNotConnectGuestUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   同時リモート接続数を超えているため、接続できません。を検索します。
        /// </summary>
        public static string err_ConnectionRefusedDetail {
            get {
                return ResourceManager.GetString("err_ConnectionRefusedDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラに接続できません。を検索します。
        /// </summary>
        public static string err_couldNotConnectCamera {
            get {
                return ResourceManager.GetString("err_couldNotConnectCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続できないカメラです。を検索します。
        /// </summary>
        public static string err_notConnectTargetCamera {
            get {
                return ResourceManager.GetString("err_notConnectTargetCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラの設定を変更してください。を検索します。
        /// </summary>
        public static string err_notEditedCamera {
            get {
                return ResourceManager.GetString("err_notEditedCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   他のユーザー利用中のため、接続できません。を検索します。
        /// </summary>
        public static string err_OfflineDetail {
            get {
                return ResourceManager.GetString("err_OfflineDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}を検索します。
        /// </summary>
        public static string err_OtherErrorDetail {
            get {
                return ResourceManager.GetString("err_OtherErrorDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port番号は0～65535の間で入力してください。を検索します。
        /// </summary>
        public static string err_portOutOfRange {
            get {
                return ResourceManager.GetString("err_portOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録済みのカメラです。を検索します。
        /// </summary>
        public static string err_registeredCamera {
            get {
                return ResourceManager.GetString("err_registeredCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この転送先アドレス設定は、既に使用されています。を検索します。
        /// </summary>
        public static string err_registeredDestinationAddress {
            get {
                return ResourceManager.GetString("err_registeredDestinationAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再起動後は復帰可能です。を検索します。
        /// </summary>
        public static string err_RestartDetail {
            get {
                return ResourceManager.GetString("err_RestartDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザー認証に失敗しました。ユーザー名とパスワードを確認してください。を検索します。
        /// </summary>
        public static string err_userAuthFailed {
            get {
                return ResourceManager.GetString("err_userAuthFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラーを検索します。
        /// </summary>
        public static string error {
            get {
                return ResourceManager.GetString("error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了を検索します。
        /// </summary>
        public static string exitApplicationMenu {
            get {
                return ResourceManager.GetString("exitApplicationMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルを検索します。
        /// </summary>
        public static string fileMenu {
            get {
                return ResourceManager.GetString("fileMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘルプを検索します。
        /// </summary>
        public static string helpMenu {
            get {
                return ResourceManager.GetString("helpMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   操作をお選びください。を検索します。
        /// </summary>
        public static string initialMessage {
            get {
                return ResourceManager.GetString("initialMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンス説明を検索します。
        /// </summary>
        public static string licenseDiscription {
            get {
                return ResourceManager.GetString("licenseDiscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OSSのライセンスを検索します。
        /// </summary>
        public static string licenseMenu {
            get {
                return ResourceManager.GetString("licenseMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MACアドレスを検索します。
        /// </summary>
        public static string macAddress {
            get {
                return ResourceManager.GetString("macAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   機種名を検索します。
        /// </summary>
        public static string modelName {
            get {
                return ResourceManager.GetString("modelName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   本当に {0} を削除しますか？を検索します。
        /// </summary>
        public static string msg_deleteCamera {
            get {
                return ResourceManager.GetString("msg_deleteCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   いいえを検索します。
        /// </summary>
        public static string no {
            get {
                return ResourceManager.GetString("no", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OKを検索します。
        /// </summary>
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   配信中を検索します。
        /// </summary>
        public static string onstream {
            get {
                return ResourceManager.GetString("onstream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パスワードを検索します。
        /// </summary>
        public static string password {
            get {
                return ResourceManager.GetString("password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（HTTP）：を検索します。
        /// </summary>
        public static string portNoHTTP {
            get {
                return ResourceManager.GetString("portNoHTTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（HTTPS）：を検索します。
        /// </summary>
        public static string portNoHTTPS {
            get {
                return ResourceManager.GetString("portNoHTTPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（HTTP）0～65535を検索します。
        /// </summary>
        public static string portNoRangeHttp {
            get {
                return ResourceManager.GetString("portNoRangeHttp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（HTTPS）0～65535を検索します。
        /// </summary>
        public static string portNoRangeHttps {
            get {
                return ResourceManager.GetString("portNoRangeHttps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（RTSP）0～65535を検索します。
        /// </summary>
        public static string portNoRangeRTSP {
            get {
                return ResourceManager.GetString("portNoRangeRTSP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次のRTSP認証方式をサポートしていません。認証方式はDigest認証かBasic認証に設定してください。を検索します。
        /// </summary>
        public static string rtspAuthoorizationError {
            get {
                return ResourceManager.GetString("rtspAuthoorizationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポート番号（RTSP）：を検索します。
        /// </summary>
        public static string RTSPportNo {
            get {
                return ResourceManager.GetString("RTSPportNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索を検索します。
        /// </summary>
        public static string search {
            get {
                return ResourceManager.GetString("search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索を検索します。
        /// </summary>
        public static string searchCamera {
            get {
                return ResourceManager.GetString("searchCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ・接続したいカメラの近くで「CONNECT」ボタンを1回押し、ブザー音が鳴った後、「検索」ボタンを押して下さい。を検索します。
        /// </summary>
        public static string searchComment {
            get {
                return ResourceManager.GetString("searchComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラを検索中ですを検索します。
        /// </summary>
        public static string searchForCamera {
            get {
                return ResourceManager.GetString("searchForCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SSL有効を検索します。
        /// </summary>
        public static string sslUsed {
            get {
                return ResourceManager.GetString("sslUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スタンバイを検索します。
        /// </summary>
        public static string standby {
            get {
                return ResourceManager.GetString("standby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   状態を検索します。
        /// </summary>
        public static string status {
            get {
                return ResourceManager.GetString("status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   動画情報を検索します。
        /// </summary>
        public static string streamInfo {
            get {
                return ResourceManager.GetString("streamInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   動画配信開始を検索します。
        /// </summary>
        public static string switchIdle {
            get {
                return ResourceManager.GetString("switchIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   待機中を検索します。
        /// </summary>
        public static string switchStandby {
            get {
                return ResourceManager.GetString("switchStandby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   転を検索します。
        /// </summary>
        public static string thinOut {
            get {
                return ResourceManager.GetString("thinOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザー名を検索します。
        /// </summary>
        public static string userName {
            get {
                return ResourceManager.GetString("userName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーション バージョン：を検索します。
        /// </summary>
        public static string version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   動画情報情報を検索します。
        /// </summary>
        public static string videoInfo {
            get {
                return ResourceManager.GetString("videoInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告を検索します。
        /// </summary>
        public static string warning {
            get {
                return ResourceManager.GetString("warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   はいを検索します。
        /// </summary>
        public static string yes {
            get {
                return ResourceManager.GetString("yes", resourceCulture);
            }
        }
    }
}
