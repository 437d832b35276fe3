/*
 * Sends JSON requests over one HttpClient and maps the responses to results or exceptions. Most
 * helpers send a request, then call ProcessStatusCode, which checks the status against the set
 * accepted for the verb and otherwise throws HttpRequestExceptionExt with a message built from the
 * error body. They then call ProcessResponseAsync, which returns the body as a string or
 * deserializes it with Newtonsoft.Json. The GetAsyncWithErrorContent methods instead turn any
 * non-200 response into a RestApiErrorModel, which CheckRetryAfterError can inspect for a
 * Retry-After delay. The client, its default headers and the Debug flag are shared by every call
 * on an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Constants;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Providers.Base.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http
{
    public class RestApiCalls
    {
        /// <summary>
        /// These verb labels are passed as the operation to ProcessStatusCode, which picks the
        /// accepted status codes by them, and they also appear in exception messages.
        /// </summary>
        private const string Put = "PUT";
        private const string Delete = "DELETE";
        private readonly ExternalLog _log = new ExternalLog();
        private const string Patch = "PATCH";
        private const string Head = "HEAD";
        private const string Post = "POST";
        private const string Get = "GET";
        /// <summary>
        /// Set once per instance in a constructor, from the factory when it gives a client and as a
        /// new HttpClient otherwise. Its default headers are added there and go out with every
        /// request.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Gets or sets debug mode
        /// </summary>
        public bool Debug { get; set; }
        /// <summary>
        /// Caps how much of an error body that is not JSON goes into the short error message.
        /// </summary>
        private const int MaxNonJsonErrorContentLength = 500;


        /// <summary>
        /// The external log.
        /// </summary>
        public ExternalLog Log => _log;

        /// <summary>
        /// Passes straight through to HttpClient.Timeout. HttpClient throws if this is changed
        /// after it has started sending requests, so set it before the first call.
        /// </summary>
        public TimeSpan Timepout
        {
            get => _httpClient.Timeout;
            set => _httpClient.Timeout = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestApiCalls"/> class.
        /// </summary>
        /// <param name="authToken">Application access token.</param>
        /// <param name="httpClientFactory">The http client factory.</param>
        /// <param name="longTimeout">Is requests should have long timeout.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Client is disposed via RestApiRequestManager.")]
        public RestApiCalls(string? authToken, IHttpClientFactory httpClientFactory, bool longTimeout = false) 
            : this(authToken, httpClientFactory, longTimeout ? "GraphApiClientLongTimeout" : "GraphApiClient")
        {
        }

        /// <summary>
        /// Uses the factory's default client and adds only the Accept header; unlike the other
        /// constructors it sets no Authorization header.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Client is disposed via RestApiRequestManager.")]
        public RestApiCalls(IHttpClientFactory? httpClientFactory)
        {
            HttpClient? client = httpClientFactory?.CreateClient();
            if (client == null)
            {
                client = new HttpClient();
            }
            _httpClient = client;
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestApiCalls"/> class.
        /// </summary>
        /// <param name="authToken">Application access token.</param>
        /// <param name="httpClientFactory">The http client factory.</param>
        /// <param name="clientName">Client name</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Client is disposed via RestApiRequestManager.")]
        public RestApiCalls(string? authToken, IHttpClientFactory? httpClientFactory, string clientName)
        {
            // Requesting the client by name is how the longTimeout flag of the first constructor
            // takes effect; a null factory or a null client falls back to a new HttpClient.
            HttpClient? client = httpClientFactory?.CreateClient(clientName);
            if (client == null)
            {
                client = new HttpClient();
            }
            _httpClient = client;
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            // The token goes into a default header, so it is fixed for the instance's lifetime,
            // and a new token needs a new instance.
            _httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + authToken);
        }

        /// <summary>
        /// GET falls into the last branch of ProcessStatusCode, so any status other than 200
        /// throws, 204 included. The body is then deserialized into T, or returned raw when T is
        /// string.
        /// </summary>
        public async Task<T?> GetAsync<T>(string requestUri)
        {
            if (Debug)
                Log.Info("GetAsync: " + requestUri);

            using (HttpResponseMessage response = await _httpClient.GetAsync(requestUri).ConfigureAwait(false))
            {
                this.ProcessStatusCode(requestUri, response, Get);
                T? t = await this.ProcessResponseAsync<T>(response).ConfigureAwait(false);
                return t;
            }
        }

        /// <summary>
        /// 404 is checked before ProcessStatusCode, so a missing resource returns null instead of
        /// throwing; every other non-200 status still throws. Unlike GetAsync, this logs nothing in
        /// Debug mode.
        /// </summary>
        public async Task<T?> GetOrDefaultOnNotFoundAsync<T>(string requestUri) where T : class
        {
            using (HttpResponseMessage response = await _httpClient.GetAsync(requestUri).ConfigureAwait(false))
            {
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    return default(T);
                }
                this.ProcessStatusCode(requestUri, response, Get);
                T? t = await this.ProcessResponseAsync<T>(response).ConfigureAwait(false);
                return t;
            }
        }


        /// <summary>
        /// Returns the raw body text after the same 200-only check, and logs it in Debug mode.
        /// </summary>
        public async Task<string> GetAsync(string requestUri)
        {
            if (Debug)
                Log.Info("GetAsync: " + requestUri);

            using (HttpResponseMessage response = await _httpClient.GetAsync(requestUri).ConfigureAwait(false))
            {
                this.ProcessStatusCode(requestUri, response, Get);
                string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (Debug)
                    Log.Info("Resonse: " + result);
                return result;
            }
        }

        /// <summary>
        /// The headers are added to this one request, not to the client defaults.
        /// HttpRequestHeaders.Add throws for content header names such as Content-Type and for
        /// invalid values.
        /// </summary>
        public async Task<T?> GetAsync<T>(string requestUri, Dictionary<string, string> headers)
        {
            using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                foreach (var item in headers)
                {
                    requestMessage.Headers.Add(item.Key, item.Value);
                }
                using (var response = await _httpClient.SendAsync(requestMessage).ConfigureAwait(false))
                {
                    this.ProcessStatusCode(requestUri, response, Get);
                    var t = await this.ProcessResponseAsync<T>(response).ConfigureAwait(false);
                    return t;
                }
            }
        }

        /// <summary>
        /// Applies the same 200-only check and body handling as GetAsync, and also returns the
        /// response's header collection object.
        /// </summary>
        public async Task<(T?, HttpResponseHeaders)> GetWithHeadersAsync<T>(string requestUri)
        {
            using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                using (var response = await _httpClient.SendAsync(requestMessage).ConfigureAwait(false))
                {
                    var t = await this.ProcessResultAsync<T>(requestUri, response, Get).ConfigureAwait(false);
                    return (t, response.Headers);
                }
            }
        }

        public async Task<(T?, Dictionary<string, string[]>)> GetWithHeadersAsync<T>(string requestUri, Dictionary<string, string> headers)
        {
            using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                foreach (var item in headers)
                {
                    requestMessage.Headers.Add(item.Key, item.Value);
                }
                using (var response = await _httpClient.SendAsync(requestMessage).ConfigureAwait(false))
                {
                    var t = await this.ProcessResultAsync<T>(requestUri, response, Get).ConfigureAwait(false);
                    // The headers are copied into a new dictionary that keeps every value of each
                    // header name as an array.
                    return (t, response.Headers.ToDictionary(pair => pair.Key, pair => pair.Value.ToArray()));
                }
            }
        }

        /// <summary>
        /// Makes no status check and does no disposal: the caller owns the returned response and
        /// must dispose it.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsyncResponseMessage(string requestUri)
        {
            return await _httpClient.GetAsync(requestUri).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the request message is disposed here; the returned response is unchecked and
        /// belongs to the caller.
        /// </summary>
        public async Task<HttpResponseMessage> GetAsyncResponseMessage(string requestUri, Dictionary<string, string> headers)
        {
            using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri))
            {
                foreach (var item in headers)
                {
                    requestMessage.Headers.Add(item.Key, item.Value);
                }
                return await _httpClient.SendAsync(requestMessage).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Deserializes without any status check, for responses obtained from
        /// GetAsyncResponseMessage.
        /// </summary>
        public async Task<T?> ProcessAsyncResponseMessage<T>(HttpResponseMessage response)
        {
            return await this.ProcessResponseAsync<T>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The status is checked before the body is read, so an error body is never deserialized
        /// into T.
        /// </summary>
        private async Task<T?> ProcessResultAsync<T>(string url, HttpResponseMessage response, string operation)
        {
            this.ProcessStatusCode(url, response, operation);
            T? result = await this.ProcessResponseAsync<T>(response).ConfigureAwait(false);
            return result;
        }

        public async Task<T?> PostAsync<T>(string url, object content)
        {
            return await this.PostAsync<T>(url, content, "application/json").ConfigureAwait(false);
        }

        /// <summary>
        /// POST accepts 200, 201, 202 and 204. A 204 reply has an empty body, which deserializes to
        /// null for a reference type T.
        /// </summary>
        public async Task<T?> PostAsync<T>(string url, object content, string mediaType)
        {
            string contentStr = GetContentStr(content);
            using (HttpResponseMessage response = await _httpClient.PostAsync(url, new StringContent(contentStr, System.Text.Encoding.UTF8, mediaType)).ConfigureAwait(false))
            {
                T? result = await this.ProcessResultAsync<T>(url, response, Post).ConfigureAwait(false);
                return result;
            }
        }

        /// <summary>
        /// Checks only the status; the response body is never read.
        /// </summary>
        public async Task PostAsync(string url, object content)
        {
            string contentStr = GetContentStr(content);
            using (HttpResponseMessage response = await _httpClient.PostAsync(url, new StringContent(contentStr, System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false))
            {
                ProcessStatusCode(url, response, Post);
            }
        }

        /// <summary>
        /// Takes a Uri rather than a string and returns the response unchecked, so the caller must
        /// dispose it.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(Uri url, object content)
        {
            string contentStr = GetContentStr(content);
            return await _httpClient.PostAsync(url, new StringContent(contentStr, System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false);
        }

        /// <summary>
        /// PATCH goes through SendAsync with a custom HttpMethod, and ProcessStatusCode accepts any
        /// 2xx status for it.
        /// </summary>
        public async Task<T?> PatchAsync<T>(string url, object content)
        {
            string contentStr = GetContentStr(content);
            using (var message = new HttpRequestMessage(new HttpMethod(Patch), url) { Content = new StringContent(contentStr, System.Text.Encoding.UTF8, "application/json") })
            {
                using (HttpResponseMessage response = await _httpClient.SendAsync(message).ConfigureAwait(false))
                {
                    T? result = await this.ProcessResultAsync<T>(url, response, Patch).ConfigureAwait(false);
                    return result;
                }
            }
        }

        /// <summary>
        /// Applies the same 2xx check as the generic PatchAsync but never reads the body.
        /// </summary>
        public async Task PatchAsync(string url, object content)
        {
            string contentStr = GetContentStr(content);
            using (var message = new HttpRequestMessage(new HttpMethod(Patch), url) { Content = new StringContent(contentStr, System.Text.Encoding.UTF8, "application/json") })
            {
                using (HttpResponseMessage response = await _httpClient.SendAsync(message).ConfigureAwait(false))
                {
                    ProcessStatusCode(url, response, Patch);
                }
            }
        }

        /// <summary>
        /// HEAD is checked like GET, so only 200 passes. A HEAD reply has no body, so the returned
        /// string is normally empty.
        /// </summary>
        public async Task<string> HeadAsync(string url)
        {
            using (var message = new HttpRequestMessage(new HttpMethod(Head), url))
            {
                using (HttpResponseMessage response = await _httpClient.SendAsync(message).ConfigureAwait(false))
                {
                    string result = await this.ProcessResultAsync<string>(url, response, Head).ConfigureAwait(false); ;
                    return result;
                }
            }
        }

        public async Task<T?> PutAsync<T>(string url, object content)
        {
            string contentStr = GetContentStr(content);
            using (HttpResponseMessage response = await _httpClient.PutAsync(url, new StringContent(contentStr, System.Text.Encoding.UTF8, "application/json")).ConfigureAwait(false))
            {
                T? result = await this.ProcessResultAsync<T>(url, response, Put).ConfigureAwait(false);
                return result;
            }
        }

        /// <summary>
        /// These headers go on the content, not on the request, so each name must be a content
        /// header such as Content-Language; HttpContentHeaders.Add rejects request header names.
        /// </summary>
        public async Task<T?> PutAsync<T>(string url, object content, Dictionary<string, string> headers)
        {
            string contentStr = GetContentStr(content);

            using StringContent httpContent = new StringContent(contentStr, Encoding.UTF8, "application/json");
            foreach (KeyValuePair<string, string> header in headers)
            {
                httpContent.Headers.Add(header.Key, header.Value);
            }

            // The response and the content are disposed when this method returns.
            using HttpResponseMessage response = await _httpClient.PutAsync(url, httpContent).ConfigureAwait(false);
            T? result = await ProcessResultAsync<T>(url, response, Put).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// A string is sent as it is, so callers can pass JSON they built themselves. Anything else
        /// is serialized to indented JSON, and a null content becomes the text null.
        /// </summary>
        private static string GetContentStr(object content)
        {
            if (content is not string contentStr)
            {
                contentStr = JsonConvert.SerializeObject(content, Formatting.Indented);
            }

            return contentStr;
        }

        /// <summary>
        /// DELETE accepts 200, 202 and 204; with a 204 reply the empty body yields null.
        /// </summary>
        public async Task<T?> DeleteAsync<T>(string url) where T : class
        {
            using (HttpResponseMessage response = await _httpClient.DeleteAsync(url).ConfigureAwait(false))
            {
                T? result = await this.ProcessResultAsync<T>(url, response, Delete).ConfigureAwait(false);
                return result;
            }
        }

        public async Task DeleteAsync(string url)
        {
            using (HttpResponseMessage response = await _httpClient.DeleteAsync(url).ConfigureAwait(false))
            {
                this.ProcessStatusCode(url, response, Delete);
            }
        }

        /// <summary>
        /// The accepted statuses per verb are: PATCH any of 200 to 299; DELETE 200, 202 and 204;
        /// PUT and POST 200, 201, 202 and 204; any other operation, such as GET or HEAD, only 200.
        /// For example, a POST answered with 206 throws, and so does a GET answered with 204. The
        /// string constants are compared by value.
        /// </summary>
        private void ProcessStatusCode(string url, HttpResponseMessage response, string operation)
        {
            if (operation is Patch)
            {
                if (response.StatusCode is >= System.Net.HttpStatusCode.OK and <= (System.Net.HttpStatusCode)299)
                {
                    return;
                }
                ThrowHttpRequestException(url, response, operation);
            }
            else if (operation is Delete)
            {
                if (response.StatusCode is System.Net.HttpStatusCode.OK or System.Net.HttpStatusCode.NoContent or System.Net.HttpStatusCode.Accepted)
                {
                    return;
                }
                ThrowHttpRequestException(url, response, operation);
            }
            else if (operation is Put or Post)
            {
                if (response.StatusCode is System.Net.HttpStatusCode.OK or System.Net.HttpStatusCode.NoContent or System.Net.HttpStatusCode.Accepted or System.Net.HttpStatusCode.Created)
                {
                    return;
                }
                ThrowHttpRequestException(url, response, operation);
            }
            else if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ThrowHttpRequestException(url, response, operation);
            }
        }

        /// <summary>
        /// Reads the error body by blocking on a thread-pool task, then builds
        /// HttpRequestExceptionExt from that one body. The exception carries the full message, the
        /// short message and any numeric Partner Center code.
        /// </summary>
        private void ThrowHttpRequestException(string url, HttpResponseMessage response, string operation)
        {
            string errorContent = Task.Run(async () => await ProcessErrorResponseAsync(response)).Result;
            string errorMessage = GetHttpShortErrorMessage(errorContent);
            int queryIndex = url.IndexOf("?", StringComparison.InvariantCultureIgnoreCase);
            // For the Graph users delta URL, everything from the first ? on is cut off, so a delta
            // URL with ?$deltatoken=... is reported without its query; other URLs are reported
            // whole.
            string statVariableUrl = url.Contains(@"https://graph.microsoft.com/v1.0/users/delta", StringComparison.InvariantCultureIgnoreCase) && queryIndex >= 0
                ? url[..queryIndex]
                : url;
            // The message reads, for example, Http request GET '...' finished with
            // StatusCode=NotFound(404), ReasonPhrase='Not Found'. followed by the short message.
            HttpRequestExceptionExt exception = new HttpRequestExceptionExt($@"Http request {operation} '{statVariableUrl}' finished with " +
                $@"StatusCode={response.StatusCode}({(int)response.StatusCode}), ReasonPhrase='{response.ReasonPhrase}'. {errorMessage}",
                null, response.StatusCode)
            {
                ShortMessage = errorMessage,
                PartnerCenterErrorCode = GetPartnerCenterErrorCode(errorContent)
            };
            throw exception;
        }


        /// <summary>
        /// Reads a top-level code property and returns it only if its text parses as an int. For
        /// example, {"code": 600} and {"code": "600"} both give 600, while a word code, a missing
        /// code, blank content or text that does not parse as a JSON object gives null.
        /// </summary>
        public static int? GetPartnerCenterErrorCode(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
                return null;

            try
            {
                JToken? jToken = JsonConvert.DeserializeObject<JObject>(content)?["code"];
                if (jToken == null)
                {
                    return null;
                }

                if (!int.TryParse(jToken.Value<string>(), out var code))
                {
                    return null;
                }

                return code;
            }
            catch (JsonException)
            {
                // ignored
                return null;
            }
        }
        /// <summary>
        /// Checks for error_description first, then for an error object with a message, to which it
        /// appends any non-empty code, target, inner error code and details. E.g.
        /// {"error":{"code":"Request_ResourceNotFound","message":"Not found."}} gives "Not found.
        /// (code: Request_ResourceNotFound)". JSON that matches neither shape is returned whole.
        /// </summary>
        public static string GetHttpShortErrorMessage(string content)
        {
            try
            {
                JObject? jObject = JsonConvert.DeserializeObject<JObject>(content);
                if (jObject?["error_description"] != null)
                    return jObject["error_description"].Value<string>();

                var errorNode = jObject?["error"] as JObject;
                if (errorNode?["message"] != null)
                {
                    // https://docs.microsoft.com/en-us/graph/errors
                    var message = errorNode["message"].Value<string>();
                    // Null parts are dropped before joining, so the parenthesis is added only when
                    // at least one part exists.
                    var errorMessage = string.Join(", ", new[]
                    {
                        errorNode["code"]?.Value<string>() is { Length: > 0 } val1 ? "code: " + val1 : null,
                        errorNode["target"]?.Value<string>() is { Length: > 0 } val2 ? "target: " + val2 : null,
                        errorNode["innerError"]?.Value<JObject>()?["code"]?.Value<string>() is { Length: > 0 } val3 ? "innerError: " + val3 : null,
                        GetErrorDetails(errorNode) is { Length: > 0 } val4 ? "details: " + val4 : null
                    }.Where(s => s != null));
                    return errorMessage.Length > 0 ? $"{message} ({errorMessage})" : message;
                }
            }
            catch (JsonException)
            {
                // Only content that fails to parse is truncated: a 1,200-character HTML page
                // becomes its first 500 characters followed by ..., while JSON that parses is not
                // shortened.
                return content?.Length > MaxNonJsonErrorContentLength
                    ? $"{content.Substring(0, MaxNonJsonErrorContentLength)}..."
                    : content;
            }

            return content;

        }


        /// <summary>
        /// Formats each object in details as code: message, adding (target: t) when a target
        /// exists. Empty parts and empty entries are dropped, and the entries are joined with "; ",
        /// e.g. [{"code":"A","message":"m","target":"x"},{"code":"B"}] gives "A: m (target: x); B".
        /// Returns null when details is missing, not an array, empty or yields nothing, so the
        /// caller leaves out the details part.
        /// </summary>
        private static string GetErrorDetails(JObject error)
        {
            if (error["details"] is not JArray details || details.Count == 0) return null;

            // ReSharper disable once ComplexConditionExpression
            string[] errors = details.OfType<JObject>().Select(d =>
            {
                var code = d["code"]?.Value<string>();
                var message = d["message"]?.Value<string>();
                var target = d["target"]?.Value<string>();
                var errorMessage = string.Join(": ", new[] { code, message }
                    .Where(s => !string.IsNullOrEmpty(s)));
                return !string.IsNullOrEmpty(target) ? $"{errorMessage} (target: {target})" : errorMessage;
            })
                .Where(s => !string.IsNullOrEmpty(s))
                .ToArray();
            return errors.Length > 0 ? string.Join("; ", errors) : null;
        }


        /// <summary>
        /// A string T gets the raw body without parsing; any other T is deserialized with
        /// Newtonsoft.Json, and an empty body gives the default. No status check is made here, and
        /// in Debug mode the body is logged through Log.Error.
        /// </summary>
        public async Task<T?> ProcessResponseAsync<T>(HttpResponseMessage response)
        {
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (Debug)
                _log.Error("Response: " + content);
            if (typeof(T) == typeof(string))
                return (T)(object)content;
            return JsonConvert.DeserializeObject<T>(content);
        }


        /// <summary>
        /// Reads the error body for ThrowHttpRequestException and logs it in Debug mode.
        /// </summary>
        private async Task<string> ProcessErrorResponseAsync(HttpResponseMessage response)
        {
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (Debug)
                _log.Error("Response: " + content);
            return content;
        }

        /// <summary>
        /// Parses Microsoft Graph API <see cref="RestApiErrorModel"/> model. On error the content is returned in the error structure as string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestUri"></param>
        /// <returns></returns>
        public async Task<T?> GetAsyncWithErrorContent<T>(string requestUri) where T : RestApiErrorModel, new()
        {
            using HttpResponseMessage responseMessage = await GetAsyncResponseMessage(requestUri).ConfigureAwait(false);
            // The response stays open until the private overload has read it, and then the using
            // declaration disposes it.
            return await GetAsyncWithErrorContent<T>(requestUri, responseMessage);
        }

        /// <summary>
        /// Returns true when an error carries a Retry-After header in seconds, e.g. "5" gives a delay of
        /// 5000 ms: the caller waits that long and tries again.
        /// </summary>
        public static bool CheckRetryAfterError(RestApiErrorModel? restApiErrorModel, ref int delayBetweenAttemptsInMs)
        {
            // The delay is reset first, so every false result leaves it at zero.
            delayBetweenAttemptsInMs = 0;
            if (restApiErrorModel is { HasErrors: true })
            {
                // ErrorHeaders holds only the first value of each response header, as built by the
                // private GetAsyncWithErrorContent.
                restApiErrorModel.ErrorHeaders.TryGetValue("Retry-After", out var retryAfterHeader);
                if (!string.IsNullOrEmpty(retryAfterHeader))
                {
                    // A value that is not a whole number of seconds, such as an HTTP date, fails
                    // to parse and leaves 0, so no retry delay is reported.
                    int.TryParse(retryAfterHeader, out var retryAfterHeaderInMs);
                    delayBetweenAttemptsInMs = retryAfterHeaderInMs * 1000;    // Convert seconds to ms
                }
            }

            // A null model, a model without errors or an error without Retry-After returns false.
            return delayBetweenAttemptsInMs > 0;
        }

        /// <summary>
        /// Parses Microsoft Graph API <see cref="RestApiErrorModel"/> model. On error the content is returned in the error structure as string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestUri"></param>
        /// <param name="headers"></param>
        /// <returns></returns>
        public async Task<T?> GetAsyncWithErrorContent<T>(string requestUri, Dictionary<string, string> headers) where T : RestApiErrorModel, new()
        {
            using HttpResponseMessage responseMessage = await GetAsyncResponseMessage(requestUri, headers).ConfigureAwait(false);
            return await GetAsyncWithErrorContent<T>(requestUri, responseMessage);
        }



        /// <summary>
        /// Any status other than 200, including 201 or 204, becomes a new T marked HasErrors,
        /// carrying the URL, the body, the status and the first value of each response header. No
        /// exception is thrown for the HTTP status here.
        /// </summary>
        private async Task<T?> GetAsyncWithErrorContent<T>(string requestUri, HttpResponseMessage responseMessage) where T : RestApiErrorModel, new()
        {
            if (responseMessage.StatusCode != System.Net.HttpStatusCode.OK)
            {
                string info = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (Debug)
                    _log.Error("Response: " + info);
                return new T()
                {
                    Url = requestUri,
                    HasErrors = true,
                    ErrorResponseContent = info,
                    ErrorStatusCode = responseMessage.StatusCode,
                    ErrorHeaders = responseMessage.Headers.ToDictionary(h => h.Key, h => h.Value.FirstOrDefault())
                };
            }

            // On 200 the body is deserialized into T, and an empty body gives null. Otherwise
            // HasErrors is set to false explicitly, whatever the JSON contained.
            T? t = await this.ProcessAsyncResponseMessage<T>(responseMessage).ConfigureAwait(false);
            if (t == null)
                return default(T);
            t.HasErrors = false;
            return t;
        }
    }
}
