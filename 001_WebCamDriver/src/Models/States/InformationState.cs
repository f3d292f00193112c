using System.Collections.Generic;

namespace WebCamDriver.Models.States
{
    /// <summary>カメラ情報テーブルを保持するクラス</summary>
    public class InformationState
    {
        /// <summary>カメラ情報テーブル</summary>
        public Dictionary<string, CameraInformation> CameraInformationTable { get; set; } = new Dictionary<string, CameraInformation>();
    }
}
