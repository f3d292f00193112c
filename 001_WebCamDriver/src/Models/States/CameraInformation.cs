using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    /// <summary>カメラ１台の情報を表すクラス</summary>
    public class CameraInformation
    {
        /// <summary>パン値</summary>
        public DetectChanged<RangeLimitedInt> Pan { get; set; } = new DetectChanged<RangeLimitedInt>()
        {
            Entity = new RangeLimitedInt()
            {
                Max= 18000,
                Min = -18000,
                Value = 0
            }
        };
        /// <summary>チルト値</summary>
        public DetectChanged<RangeLimitedInt> Tilt { get; set; } = new DetectChanged<RangeLimitedInt>()
        {
            Entity = new RangeLimitedInt()
            {
                Max = 18000,
                Min = -18000,
                Value = 0
            }
        };
        /// <summary>ズーム値</summary>
        public DetectChanged<RangeLimitedInt> Zoom { get; set; } = new DetectChanged<RangeLimitedInt>()
        {
            Entity = new RangeLimitedInt()
            {
                Max = 7000,
                Min = 1000,
                Value = 1500
            }
        };
        /// <summary>スタンバイ状態</summary>
        public DetectChanged<Standby.Status> Standby { get; set; } = new DetectChanged<Standby.Status>() 
        {
            Entity = WebCamDriver.Models.States.Standby.Status.Idle
        };
        /// <summary>カメラから取得した生の値</summary>
        public Dictionary<string, DetectChanged<string>> RawValues { get; set; } = new Dictionary<string, DetectChanged<string>>();
        /// <summary>動画配信情報</summary>
        public DetectChanged<VideoStreamList> StreamList { get; set; } = new DetectChanged<VideoStreamList>()
        {
            Entity = new VideoStreamList()
        };

        /// <summary>露出情報</summary>
        public DetectChanged<Exposure> Exposure { get; set; } = new DetectChanged<Exposure>()
        {
            Entity = new Exposure()
        };

        /// <summary>ホワイトバランス情報</summary>
        public DetectChanged<WhiteBalance> WhiteBalance { get; set; } = new DetectChanged<WhiteBalance>()
        {
            Entity = new WhiteBalance()
        };

        /// <summary>Clear Scan 最小値</summary>
        public DetectChanged<string> ClearScanMin { get; set; } = new DetectChanged<string>()
        {
            Entity = string.Empty
        };

        // <summary>撮影モード</summary>
        public DetectChanged<ShootingMode> CurrentShootingMode { get; set; } = new DetectChanged<ShootingMode>()
        {
            Entity = ShootingMode.UnSelect
        };

        /// <summary>測光方式</summary>
        public DetectChanged<Photometry> CurrentPhotometry { get; set; } = new DetectChanged<Photometry>()
        {
            Entity = Photometry.Center
        };

        /// <summary>露出補正情報</summary>
        public DetectChanged<ExposureCompensation> ExposureCompensation { get; set; } = new DetectChanged<ExposureCompensation>()
        {
            Entity = new ExposureCompensation()
        };

        /// <summary>明るさ情報</summary>
        public DetectChanged<Iris> Iris { get; set; } = new DetectChanged<Iris>()
        {
            Entity = new Iris()
        };

        /// <summary>ゲイン情報</summary>
        public DetectChanged<Gain> Gain { get; set; } = new DetectChanged<Gain>()
        {
            Entity = new Gain()
        };

        /// <summary>赤外線補正状態</summary>
        public DetectChanged<InfraredState> InfraredMode { get; set; } = new DetectChanged<InfraredState>()
        {
            Entity = InfraredState.Off
        };
    }
}
