using System.Numerics;

namespace WebCamDriver.Models.States
{
    /// <summary>ガジェット情報を取得するクラス</summary>
    public class DataGridClickedInfomation
    {
        /// <summary> ガジェットの列名</summary>
        public string ColumnHeaderText { get; set; }
    }
}
