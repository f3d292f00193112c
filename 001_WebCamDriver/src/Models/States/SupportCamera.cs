namespace WebCamDriver.Models.States
{
    /// <summary>配信機能をサポートするカメラ</summary>
    public class SupportCamera
    {
        /// <summary>機種名</summary>
        public string ModelName { get; set; }
        /// <summary>接続先URL</summary>
        public string RTSPURL { get; set; }
    }
}
