using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    /// <summary>動画配信情報のリストを表すクラス</summary>
    public class VideoStreamList
    {
        /// <summary>動画配信数</summary>
        public int StreamCount { get; set; }
        /// <summary>動画配信リスト</summary>
        public List<VideoStream> Stream { get; set; } = new List<VideoStream>();
    }
}
