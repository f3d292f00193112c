namespace WebCamDriver.Models.States
{
    /// <summary>動画配信情報クラス</summary>
    public class VideoStream
    {
        /// <summary>配信番号(1～5）</summary>
        public int StreamNumber { get; set; } = 1;
        /// <summary>配信サイズ</summary>
        public string StreamSize { get; set; } = string.Empty;
        /// <summary>配信タイプ</summary>
        public string StreamType { get; set; } = string.Empty;
        /// <summary>配信フレームレート</summary>
        public string StreamFrate { get; set; }= string.Empty;
    }
}
