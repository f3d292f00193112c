namespace WebCamDriver.Models.States
{
    /// <summary>カメラ1台の動画状態</summary>
    public class RestoredVideo
    {
        /// <summary>MACアドレス</summary>
        public string MacAddress { get; set; }
        /// <summary>カメラ名</summary>
        public string CameraName { get; set; }
    }
}
