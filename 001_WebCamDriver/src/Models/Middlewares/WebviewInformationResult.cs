using System.Collections.Generic;

namespace WebCamDriver.Models.Middlewares
{
    /// <summary>
    /// Answer of Webview's info command: the raw key-to-value pairs, null when it failed.
    /// </summary>
    public class WebviewInformationResult : IInformationResult
    {
        public WebviewInformationResult(bool isSuccess, Dictionary<string, string> rawValues)
        {
            IsSuccess = isSuccess;
            RawValues = rawValues;
        }

        public bool IsSuccess { get; }
        public Dictionary<string, string> RawValues { get; }
    }
}
