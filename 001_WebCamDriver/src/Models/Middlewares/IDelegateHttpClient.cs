/*
 * Wraps a subset of HttpClient's members (timeout, GET, POST and a send with a completion option
 * and cancellation token) behind an interface.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace WebCamDriver.Models.Middlewares
{
    public interface IDelegateHttpClient
    {
        TimeSpan Timeout { get; set; }

        Task<HttpResponseMessage> GetAsync(string url);
        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption option, CancellationToken token);
    }
}
