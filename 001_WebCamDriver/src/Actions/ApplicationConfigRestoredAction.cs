using System.Collections.Generic;
using System.Text.Json;
using Redux;

namespace WebCamDriver.Actions
{
    /// <summary>
    /// ApplicationConfigファイル復元 アクション
    /// </summary>
    public class ApplicationConfigRestoredAction : IAction
    {
        /// <summary>サポートしているカメラリスト</summary>
        public Dictionary<string, string> SupportCameraList { get; set; } = new Dictionary<string, string>();

        /// <summary>速度と低速切り替えとするパン・チルトの値</summary>
        public Dictionary<string, int> BoundaryOfSpeedAndSlow { get; set; } = new Dictionary<string, int>();
    }
}
