/*
 * Wraps System.Net.Http.HttpClient for a JSON API: Request resolves the path against the base URL,
 * adds caller headers and a bearer token, serializes any body as JSON, sends synchronously and
 * turns the reply into a string, a validated JToken or a typed object. The token comes from a
 * callback that runs lazily under a lock and may itself call Request, and such nested calls go out
 * without the Authorization header. HTTP failures become exceptions built from the response body
 * by the error provider. Dispose runs its callback once, then clears the token and releases the
 * inner client, after which Request throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace TalleRex.Core.Providers.Mail.SmarterMail
{
    public class HttpClient : IDisposable
    {
        /// <summary>
        /// Maps a non-empty error text to the exception that Request throws; when this is null or
        /// returns null, a plain Exception with that text is thrown instead.
        /// </summary>
        private readonly Func<String, Exception> _errorProvider;
        private readonly Func<HttpClient, String> _getAuthToken;
        private readonly Action<JToken> _responseValidator;
        private readonly String _url;

        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly Action<HttpClient> _onDispose;
        /// <summary>
        /// Null until Token is first read, then cached; a getter that returns null leaves it null,
        /// so the next read calls the getter again, and Dispose resets it.
        /// </summary>
        private String _token;
        private readonly Object _tokenLock = new Object();
        private Int32 _disposeState = 0; // 0 = active, 1 = disposing, 2 = disposed

        public HttpClient(String url,
        Func<HttpClient, String> getAuthToken,
        Action<JToken> responseValidator,
        Func<String, Exception> errorProvider)
        : this(url, getAuthToken, responseValidator, errorProvider, null)
        {
        }

        /// <summary>
        /// The onDispose callback runs during Dispose before the inner client is released, so it
        /// can still send requests.
        /// </summary>
        internal HttpClient(String url,
        Func<HttpClient, String> getAuthToken,
        Action<JToken> responseValidator,
        Func<String, Exception> errorProvider,
        Action<HttpClient> onDispose)
        {
            _url = url;
            _getAuthToken = getAuthToken;
            _responseValidator = responseValidator;
            _errorProvider = errorProvider;
            _onDispose = onDispose;
            _httpClient = new System.Net.Http.HttpClient();
            // 300000 ms is a five-minute limit for each request, including the synchronous wait in
            // Request.
            _httpClient.Timeout = TimeSpan.FromMilliseconds(300000);
        }

        /// <summary>
        /// Reads the field directly so checking for a token never triggers the login getter.
        /// </summary>
        internal Boolean HasToken => _token != null;

        internal String Token
        {
            get
            {
                if (_token == null)
                {
                    // Double-checked locking lets only one thread run the getter at a time;
                    // Monitor is re-entrant, so the getter reading Token on its own thread would
                    // recurse, which Request avoids with its Monitor.IsEntered check.
                    lock (_tokenLock)
                    {
                        if (_token == null)
                        {
                            _token = _getAuthToken?.Invoke(this);
                        }
                    }
                }

                return _token;
            }
        }

        private T Deserialize<T>(String input)
        {
            // A null or empty body yields default(T), for example null for JToken or 0 for Int32.
            if (String.IsNullOrEmpty(input)) return default(T);

            // Serialize uses the same converters, so enums travel as names and dates as ISO
            // strings in both directions.
            return JsonConvert.DeserializeObject<T>(input,
            new StringEnumConverter(),
            new IsoDateTimeConverter());
        }

        private String Serialize(Object obj)
        {
            return JsonConvert.SerializeObject(obj,
            new StringEnumConverter(),
            new IsoDateTimeConverter());
        }

        private String ReadToEnd(Func<Stream> streamFunc)
        {
            using (var stream = streamFunc())
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private TOutput ParseResponse<TOutput>(Func<Stream> streamFunc, Boolean validateResponse)
        {
            var responseText = ReadToEnd(streamFunc);

            // A String result returns the raw body and skips the validator even when
            // validateResponse is true.
            if (typeof(TOutput) == typeof(String)) return (TOutput)(Object)responseText;

            if (validateResponse && _responseValidator != null)
            {
                // An empty body deserializes to null, so the validator must cope with
                // a null token.
                var token = Deserialize<JToken>(responseText);
                _responseValidator(token);
                if (token == null) return default(TOutput);
                return typeof(TOutput) == typeof(JToken) ? (TOutput)(Object)token : token.ToObject<TOutput>();
            }
            else
            {
                return Deserialize<TOutput>(responseText);
            }
        }

        public TOutput Get<TOutput>(string path, Dictionary<String, String> headers = null, Boolean validateResponse = true)
        {
            return Request<TOutput>(HttpMethod.Get, null, path, headers, validateResponse);
        }

        public TOutput Post<TOutput>(string path, Object obj, Dictionary<String, String> headers = null, Boolean validateResponse = true)
        {
            return Request<TOutput>(HttpMethod.Post, obj, path, headers, validateResponse);
        }

        public TOutput Request<TOutput>(HttpMethod method,
        Object obj,
        string path,
        Dictionary<String, String> headers = null,
        Boolean validateResponse = true)
        {
            ObjectDisposedException.ThrowIf(Volatile.Read(ref _disposeState) == 2, this);

            var requestUri = new Uri(new Uri(_url), path);
            using (var httpRequest = new HttpRequestMessage(method, requestUri))
            {
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        httpRequest.Headers.Add(header.Key, header.Value);
                    }
                }

                // The token lock stops recursion: while this thread holds it, the token getter is
                // running and may call back into Request (for example to log in), and reading Token
                // there would call the getter again; those calls go out without an Authorization header.
                if (!Monitor.IsEntered(_tokenLock) && Token != null)
                {
                    httpRequest.Headers.Add("Authorization", "Bearer " + Token);
                }

                if (obj != null)
                {
                    var content = Serialize(obj);
                    httpRequest.Content = new StringContent(content, Encoding.UTF8, "application/json");
                }

                HttpResponseMessage response = null;
                try
                {
                    response = _httpClient.SendAsync(httpRequest).GetAwaiter().GetResult();
                    // A non-2xx status throws HttpRequestException while response is set, so the
                    // catch can read the error body.
                    response.EnsureSuccessStatusCode();

                    var responseStream = response.Content.ReadAsStream();

                    // Parsing runs inside the try so the stream is fully read before finally
                    // disposes the response; exceptions from parsing or the validator pass through
                    // unchanged.
                    return ParseResponse<TOutput>(() => responseStream, validateResponse);
                }
                catch (HttpRequestException ex)
                {
                    // A transport failure leaves response null, so only the exception message is
                    // available.
                    String errorResponse = ex.Message;
                    if (response != null)
                    {
                        // A read failure keeps the exception message, while a successfully read
                        // empty body makes errorResponse empty, so a 500 with no body rethrows the
                        // original exception.
                        try { errorResponse = ReadToEnd(() => response.Content.ReadAsStream()); } catch { }
                    }

                    if (!String.IsNullOrEmpty(errorResponse))
                        throw _errorProvider?.Invoke(errorResponse) ?? new Exception(errorResponse);

                    throw;
                }
                finally
                {
                    response?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // Atomic check-and-set to prevent concurrent or repeat dispose
            if (Interlocked.CompareExchange(ref _disposeState, 1, 0) != 0)
                return;

            try
            {
                // Wrapped in try so the token is cleared and the inner client released even if the
                // callback throws.
                _onDispose?.Invoke(this);
            }
            finally
            {
                _token = null;
                _httpClient.Dispose();
                // Request rejects calls only once this value is 2.
                Volatile.Write(ref _disposeState, 2);
            }
        }
    }
}
