using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    /// <summary>アプリケーションの状態を保持するクラス</summary>
    public class ApplicationState
    {
        /// <summary>カメラリスト</summary>
        public DetectChanged<List<Camera>> CameraList { get; set; } = new DetectChanged<List<Camera>>()
        {
            Entity = new List<Camera>()
        };
        /// <summary>
        /// 表示するメッセージ
        /// </summary>
        public DetectChanged<Message> Message { get; set; }= new DetectChanged<Message>()
        {
            Entity = null
        };
        /// <summary>
        /// 配信機能をサポートしているセルカムのリスト
        /// </summary>
        public DetectChanged<Dictionary<string, string>> SupportCameraList { get; set; } = new DetectChanged<Dictionary<string, string>>()
        {
            Entity = new Dictionary<string, string>()
            {
                { "CR-", "/rtpstream/config" },
            }
        };
        /// <summary> 速い・遅いの境界値リスト</summary>
        public DetectChanged<Dictionary<string, int>> BoundaryOfSpeedAndSlow { get; set; } = new DetectChanged<Dictionary<string, int>>()
        {
            Entity = new Dictionary<string, int>()
            {
                { "5994", 50 },
                { "2997", 25 },
                { "2398", 20 },
                { "5000", 40 },
                { "2500", 20 },
            }
        };
    }
}
