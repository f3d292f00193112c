/*
 * Groups an HTTP fetch result with the control and video permission flags.
 */
namespace WebCamDriver.Models.Middlewares
{
    public class OpenResult
    {
        public HttpCommunication.FetchResult FetchResult { get; set; }
        public bool IsControlEnabled { get; set; }
        public bool IsVideoEnabled { get; set; }
    }
}
