namespace WebCamDriver.Models.States
{
    /// <summary>アプリケーションで使用する状態を保持するクラス</summary>
    public class State
    {
        /// <summary>アプリケーション状態</summary>
        public ApplicationState ApplicationState { get; set; } = new ApplicationState();
        /// <summary>インフォメーション状態</summary>
        public InformationState InformationState { get; set; } = new InformationState();
    }
}
