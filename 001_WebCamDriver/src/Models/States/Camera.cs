using System;

namespace WebCamDriver.Models.States
{
    /// <summary>カメラ１台を表すクラス</summary>
    public class Camera
    {
        /// <summary>最大カメラ台数</summary>
        public const int MaxCameraCount = 5;
        /// <summary>カメラ名の最大文字数</summary>
        public static readonly int MaxCameraNameLength = 15;
        /// <summary>ホスト名の最大文字数</summary>
        public static readonly int MaxHostNameLength = 63;
        /// <summary>ユーザー名の最大文字数</summary>
        public static readonly int MaxUserNameLength = 15;
        /// <summary>パスワードの最大文字数</summary>
        public static readonly int MaxUserPasswordLength = 32;
        /// <summary>ポート番号(HTTP)</summary>
        public const uint HttpPort = 80;
        /// <summary>ポート番号(HTTPS)</summary>
        public const uint HttpsPort = 443;
        /// <summary>MACアドレス</summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>ホスト名</summary>
        public string HostName { get; set; } = string.Empty;
        /// <summary>IPv6使用有無</summary>
        public bool IsIPv6 { get; set; } = true;
        /// <summary>IPv6アドレス</summary>
        public string IPv6Address { get; set; } = string.Empty;
        /// <summary>機種名</summary>
        public string ModelName { get; set; } = string.Empty;
        /// <summary>カメラ名</summary>
        public string CameraName { get; set; } = string.Empty;
        /// <summary>ファームウェアバージョン</summary>
        public string FirmVersion { get; set; } = string.Empty;
        /// <summary>ログインユーザー名</summary>
        public string UserName { get; set; } = string.Empty;
        /// <summary>パスワード</summary>
        public string Password { get; set; } = string.Empty;
        /// <summary>HTTPへの通信に使うポート番号</summary>
        public uint PortNo { get; set; } = HttpPort;
        /// <summary>RTSPへの通信に使うポート番号</summary>
        public uint RTSPPortNo { get; set; } = 554;
        /// <summary>状態</summary>
        public CameraState State { get; set; }
        /// <summary>HTTPS接続有効/無効</summary>
        public bool IsSsl { get; set; } = false;
        /// <summary>ゲストユーザー状態</summary>
        public bool IsGuest { get; set; } = false;
        /// <summary>コントロール可否</summary>
        public bool IsControlEnabled { get; set; } = true;
        /// <summary>配信可否</summary>
        public bool IsVideoEnabled { get; set; } = true;
        /// <summary>同時リモート接続数</summary>
        public int CameraCount { get; set; } = 1;

        /// <summary>複製を作成する</summary>
        /// <returns>自身のディープコピー</returns>
        public Camera Clone()
            => new Camera
            {
                MacAddress = this.MacAddress,
                State = this.State,
                HostName = this.HostName,
                IsIPv6 = this.IsIPv6,
                IPv6Address = this.IPv6Address,
                ModelName = this.ModelName,
                CameraName = this.CameraName,
                FirmVersion = this.FirmVersion,
                UserName = this.UserName,
                Password = this.Password,
                IsSsl = this.IsSsl,
                PortNo = this.PortNo,
                RTSPPortNo = this.RTSPPortNo,
                IsGuest = this.IsGuest,
                IsControlEnabled = this.IsControlEnabled,
                IsVideoEnabled = this.IsVideoEnabled,
                CameraCount = this.CameraCount,
            };

        /// <summary>等価性判定</summary>
        /// <param name="obj">比較対象</param>
        /// <returns>等価判定の結果(true/false)</returns>
        public override bool Equals(object obj) => obj is Camera target ? target.CameraName == this.CameraName
                                        && target.FirmVersion == this.FirmVersion
                                        && target.HostName == this.HostName
                                        && target.IsIPv6 == this.IsIPv6
                                        && target.IsSsl == this.IsSsl 
                                        && target.MacAddress == this.MacAddress
                                        && target.ModelName == this.ModelName
                                        && target.Password == this.Password
                                        && target.IPv6Address == this.IPv6Address
                                        && target.PortNo == this.PortNo
                                        && target.State == this.State
                                        && target.UserName == this.UserName
                                        && target.IsGuest == this.IsGuest
                                        && target.IsControlEnabled == this.IsControlEnabled
                                        && target.IsVideoEnabled == this.IsVideoEnabled
                                        : base.Equals(obj);
        /// <summary>ハッシュコード</summary>
        /// <returns>ハッシュコード</returns>
        public override int GetHashCode()
            => this.CameraName.GetHashCode()
                + this.FirmVersion.GetHashCode()
                + this.HostName.GetHashCode()
                + this.IsIPv6.GetHashCode()
                + this.MacAddress.GetHashCode()
                + this.ModelName.GetHashCode()
                + this.Password.GetHashCode()
                + this.IsSsl.GetHashCode()
                + this.UserName.GetHashCode() 
                + this.State.GetHashCode() 
                + this.UserName.GetHashCode() 
                + this.IsGuest.GetHashCode()
                + this.IsControlEnabled.GetHashCode()
                + this.IsVideoEnabled.GetHashCode();
    }
}
