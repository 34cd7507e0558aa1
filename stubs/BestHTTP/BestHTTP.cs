// Stand-in for the BestHTTP plug-in: form-encoded requests sent through one shared HttpClient
// (which follows the machine's proxy setting), with the finish callback run on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// The real BestHTTP HTTPMethods also has Head, Put, Delete, Patch and other verbs; this stub
    /// offers only Get and Post.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post
    }

    /// <summary>
    /// The real BestHTTP states also include Queued and Aborted, which this stub never reaches or
    /// defines.
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        /// <summary>
        /// These are fixed here, while the real HTTPRequest exposes ConnectTimeout and Timeout as
        /// settable properties whose defaults are these same 20 and 60 seconds.
        /// </summary>
        private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

        // Proxy left unset with UseProxy on: the handler uses the system default proxy, which on
        // Linux comes from the http_proxy / https_proxy environment variables.
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = true,
            ConnectTimeout = ConnectionTimeout,
            AllowAutoRedirect = true
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = methodType;
            this.callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public HTTPRequestStates State { get; private set; }

        /// <summary>Set when the request ended without a response (unreachable server, timeout).</summary>
        public Exception Exception { get; private set; }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>Starts the transfer; may be called again (from the callback) to retry.</summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Exception = null;
            HttpRequestMessage message = BuildMessage();
            UnityEngine.Engine.Track(Task.Run(() => Transfer(message)));
            return this;
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            if (fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>(fields));
            }
            else if (method == HTTPMethods.Post)
            {
                message.Content = new ByteArrayContent(new byte[0]);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private async Task Transfer(HttpRequestMessage message)
        {
            HTTPResponse response = null;
            HTTPRequestStates state;
            Exception error = null;
            using (CancellationTokenSource timeout = new CancellationTokenSource(RequestTimeout))
            {
                try
                {
                    using (HttpResponseMessage reply = await client.SendAsync(message, timeout.Token).ConfigureAwait(false))
                    {
                        byte[] body = await reply.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        response = new HTTPResponse((int)reply.StatusCode, body);
                        state = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException e)
                {
                    state = timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                    error = new TimeoutException("Request to " + uri + " timed out", e);
                }
                catch (Exception e)
                {
                    state = HTTPRequestStates.Error;
                    error = e;
                }
                finally
                {
                    message.Dispose();
                }
            }

            UnityEngine.Engine.Post(() =>
            {
                State = state;
                Exception = error;
                if (callback != null)
                {
                    callback(this, response);
                }
            });
        }
    }

    public class HTTPResponse
    {
        private readonly byte[] data;
        private string dataAsText;

        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            this.data = data;
        }

        public int StatusCode { get; private set; }

        public string DataAsText
        {
            get
            {
                if (dataAsText == null)
                {
                    dataAsText = data == null ? string.Empty : Encoding.UTF8.GetString(data);
                }
                return dataAsText;
            }
        }
    }
}

namespace BestHTTP.Extensions
{
    public static class StringExtensions
    {
        /// <summary>The text as an int, or 0 when it is null or not a whole number.</summary>
        public static int ToInt32(this string str)
        {
            int value;
            if (str != null && int.TryParse(str, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }
    }
}
