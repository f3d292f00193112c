/*
 * Wraps HttpClient for camera requests so callers get a FetchResult instead of exceptions.
 * HttpClientDelegater and HttpResponseMessageDelegater forward calls to the real client and
 * response behind interfaces. HttpCommunication's Client property holds the client so it can be
 * swapped. Each Fetch overload sends through a private SendRequest and a Send*Request method,
 * which logs any exception and substitutes a synthesized NotFound response. FetchResult then reads
 * the outcome as a status, a stream, a string, a decoded image or lowercased header values.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace WebCamDriver.Models.Middlewares
{
    public class HttpClientDelegater : IDelegateHttpClient
    {
        private readonly HttpClient _clientEntity;

        public HttpClientDelegater(string userName, string password)
        {
            // PreAuthenticate lets the handler send credentials on later requests without waiting
            // for another challenge; at most 5 connections per server are opened, and a redirect
            // response is handed back as is instead of followed.
            var authenticationHandler = new HttpClientHandler
            {
                Credentials = new NetworkCredential(userName, password),
                PreAuthenticate = true,
                MaxConnectionsPerServer = 5,
                AllowAutoRedirect = false
            };
            _clientEntity = new HttpClient(authenticationHandler);
        }

        public HttpClientDelegater()
        {
            // Same handler settings as the other constructor, but no credentials are set.
            var authenticationHandler = new HttpClientHandler
            {
                PreAuthenticate = true,
                MaxConnectionsPerServer = 5,
                AllowAutoRedirect = false
            };
            _clientEntity = new HttpClient(authenticationHandler);
        }

        /// <summary>
        /// Forwards to HttpClient.Timeout, which HttpClient refuses to change once it has started
        /// sending requests, so set it before the first Fetch.
        /// </summary>
        public TimeSpan Timeout
        {
            get
            {
                return _clientEntity.Timeout;
            }
            set
            {
                _clientEntity.Timeout = value;
            }
        }

        public Task<HttpResponseMessage> GetAsync(string url)
        {
            return _clientEntity.GetAsync(url);
        }
        public Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            return _clientEntity.PostAsync(url, content);
        }
        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption option, System.Threading.CancellationToken token)
        {
            return _clientEntity.SendAsync(request, option, token);
        }
    }

    /// <summary>
    /// Read-only view of a single HttpResponseMessage; the two read methods go to its Content.
    /// </summary>
    public class HttpResponseMessageDelegater : IDelegateHttpResponseMessage
    {
        private readonly HttpResponseMessage _responseEntity;

        public HttpResponseMessageDelegater(HttpResponseMessage response)
        {
            _responseEntity = response;
        }

        public bool IsSuccessStatusCode
        {
            get
            {
                return _responseEntity.IsSuccessStatusCode;
            }
        }
        public HttpStatusCode StatusCode
        {
            get
            {
                return _responseEntity.StatusCode;
            }
        }
        public HttpResponseHeaders Headers
        {
            get
            {
                return _responseEntity.Headers;
            }
        }
  
        public Task<System.IO.Stream> ReadAsStreamAsync()
        {
            return _responseEntity.Content.ReadAsStreamAsync();
        }
        public Task<string> ReadAsStringAsync()
        {
            return _responseEntity.Content.ReadAsStringAsync();
        }
    }

    public class HttpCommunication
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so the credentials are shared by every HttpCommunication, and each call to the
        /// credentialed constructor overwrites them.
        /// </summary>
        private static string _user;
        private static string _pass;
        public HttpCommunication(string userName, string password)
        {
            _user = userName;
            _pass = password;
            Client = new HttpClientDelegater(_user, _pass);
        }
        public HttpCommunication()
        {
            Client = new HttpClientDelegater();
        }
        /// <summary>
        /// Settable, so another IDelegateHttpClient can replace the one the constructor built.
        /// </summary>
        public IDelegateHttpClient Client { get; set; }

        public async Task<FetchResult> Fetch(string url)
        {
            return new FetchResult(await SendRequest(url));
        }
        public async Task<FetchResult> Fetch(string url, HttpContent content)
        {
            return new FetchResult(await SendRequest(url, content));
        }
        /// <summary>
        /// Builds a POST with no body and sends it with the caller's completion option and token;
        /// with ResponseHeadersRead the task finishes once headers arrive, and the body can then be
        /// read as a stream.
        /// </summary>
        public async Task<FetchResult> Fetch(string url, HttpCompletionOption option, System.Threading.CancellationToken token)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            return new FetchResult(await SendRequest(request, option, token));
        }

        private async Task<IDelegateHttpResponseMessage> SendRequest(string url)
        {
            return new HttpResponseMessageDelegater(await SendGetRequest(url));
        }
        private async Task<IDelegateHttpResponseMessage> SendRequest(string url, HttpContent content)
        {
            return new HttpResponseMessageDelegater(await SendPostRequest(url, content));
        }

        private async Task<IDelegateHttpResponseMessage> SendRequest(HttpRequestMessage request, HttpCompletionOption option, System.Threading.CancellationToken token)
        {
            return new HttpResponseMessageDelegater(await SendSendRequest(request, option, token));
        }

        /// <summary>
        /// Any exception from the client, including cancellation or timeout, is logged with the url
        /// and turned into an empty response with status NotFound, so IsSuccess is false and it
        /// reads the same as a real 404 through FetchResult.
        /// </summary>
        private async Task<HttpResponseMessage> SendGetRequest(string url)
        {
            try
            {
                return await Client.GetAsync(url);
            }
            catch (Exception e)
            {
                //authentication error or something api problem
                Logger.Error(e, url);
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.NotFound };
            }
        }
        private async Task<HttpResponseMessage> SendPostRequest(string url, HttpContent content)
        {
            try
            {
                return await Client.PostAsync(url, content);
            }
            catch(Exception e)
            {
                //authentication error or something api problem
                Logger.Error(e, url);
                return new HttpResponseMessage() { StatusCode= HttpStatusCode.NotFound };
            }
        }
        /// <summary>
        /// Cancelling the token also lands in the catch and yields the NotFound response.
        /// </summary>
        private async Task<HttpResponseMessage> SendSendRequest(HttpRequestMessage request, HttpCompletionOption option, System.Threading.CancellationToken token)
        {
            try
            {
                return await Client.SendAsync(request, option, token);
            }
            catch (Exception e)
            {
                //authentication error or something api problem
                Logger.Error(e, request.RequestUri.ToString());
                return new HttpResponseMessage() { StatusCode = HttpStatusCode.NotFound };
            }
        }

        /// <summary>
        /// Reads a response, real or synthesized, without exposing HttpResponseMessage; the stream
        /// and string getters read the content directly and do not check the status.
        /// </summary>
        public class FetchResult
        {
            private IDelegateHttpResponseMessage _response;
            public FetchResult(IDelegateHttpResponseMessage response)
            {
                _response = response;
            }
            public bool IsSuccess
            {
                get
                {
                    return _response.IsSuccessStatusCode;
                }
            }
            public HttpStatusCode StatusCode
            {
                get
                {
                    return _response.StatusCode;
                }
            }
            /// <summary>
            /// On a non-success status no content is read, and a BitmapImage with no source is
            /// returned, so callers get an image object either way.
            /// </summary>
            public async Task<BitmapImage> GetImage()
            {
                var image = new BitmapImage();
                if (_response.IsSuccessStatusCode)
                {
                    using (var stream = await _response.ReadAsStreamAsync())
                    {
                        // Freeze makes the image usable from threads other than the one that
                        // created it, as the await may resume on another thread. OnLoad decodes
                        // the stream in EndInit, before it is disposed.
                        image.BeginInit();
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = stream;
                        image.EndInit();
                        image.Freeze();
                        return image;
                    }
                }

                return image;
            }
            public Task<System.IO.Stream> GetStream()
            {
                return _response.ReadAsStreamAsync();
            }

            public Task<string> GetString()
            {
                return _response.ReadAsStringAsync();
            }

            /// <summary>
            /// Returns all values of the named header lowercased, so a value "Basic realm=X" comes
            /// back as "basic realm=x". GetValues throws when the header is absent; the error is
            /// then logged and a one-element list is returned instead.
            /// </summary>
            public IEnumerable<string> GetHeaders(string key)
            {
                try
                {
                    return _response.Headers.GetValues(key).Select(v => v.ToLower());
                }
                catch (Exception e)
                {
                    Logger.Error(e, key);
                    return new List<string> { "dummy" };
                }
            }
        }
    }
}
