/*
 * Exposes a response's success flag, status code and headers, and reads its body either as a
 * stream or as a string.
 */
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace WebCamDriver.Models.Middlewares
{
    public interface IDelegateHttpResponseMessage
    {
        bool IsSuccessStatusCode { get; }
        HttpStatusCode StatusCode { get; }
        HttpResponseHeaders Headers { get; }
        Task<Stream> ReadAsStreamAsync();
        Task<string> ReadAsStringAsync();
    }
}
