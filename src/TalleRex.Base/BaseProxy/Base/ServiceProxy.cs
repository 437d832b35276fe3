/*
 * Sends HTTP requests to a remote API and wraps each outcome in an ApiResponse. Configure copies
 * credentials, server URL, timeout and provider settings from a configuration object, and those
 * values then feed the authorization header and the "Settings" header on every request. There are
 * two request paths. The POST path builds an HttpRequestMessage and sends it through either
 * ExternalHttpClient or a newly created client. The delegate path always creates a fresh client,
 * puts auth and settings into its default headers, and lets the caller issue the request. Both
 * paths map a non-success status the same way: 401 throws, 400/403/500/429/503 return a failed
 * response built from the body, and any other status throws WebException.
 */
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Management.Automation;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace TalleRex.Base.BaseProxy.Base
{
    /// <summary>
    /// All state is held in mutable public properties that are read when each request is built, so
    /// a change to JwtToken or Timeout affects only requests and clients created afterwards.
    /// </summary>
    public class ServiceProxy : IServiceProxyConfiguration
    {
        /// <summary>
        /// Configure builds this from config.ServerUrl.
        /// </summary>
        public ApiEnviromentHelper EnviromentHelper { get; set; }
        public bool IgnoreLocalhostCertificateErrors { get; set; } = false;
        /// <summary>
        /// Applied as HttpClient.Timeout on clients created here, and Configure overwrites it. A
        /// client supplied through ExternalHttpClient keeps its own timeout.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Used to serialize request bodies. TypeNameHandling.All writes $type metadata into the
        /// JSON, ReferenceLoopHandling.Ignore skips object cycles instead of throwing, and the
        /// converter handles DataTable values.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.All,
            Converters = new List<JsonConverter> { new DataTableJsonConverter() }
        };

        /// <summary>
        /// Copies JsonSettings, keeping the DataTable converter and loop handling, but sets
        /// TypeNameHandling to None so response deserialization does not pick types from $type
        /// metadata.
        /// </summary>
        private static readonly JsonSerializerSettings JsonReadSettings = new JsonSerializerSettings(JsonSettings)
        {
            TypeNameHandling = TypeNameHandling.None
        };

        /// <summary>
        /// Null until Configure runs. While it is null, AddSettingsHeader adds nothing and a 401
        /// response always maps to InvalidTokenException.
        /// </summary>
        public ServerProxyConfigurator Config { get; private set; }
        public string[] Settings { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// When this is non-empty it takes precedence over Username and Password in both
        /// AuthorizeRequest overloads.
        /// </summary>
        public string JwtToken { get; set; }
        public string ServerUrl { get; set; }
        /// <summary>
        /// Copied by Configure, but the 401 handling reads Config.ServerSettings.ServerId rather
        /// than this property.
        /// </summary>
        public int ServerId { get; set; }

        ///<summary>External HttpClient non-null signals to use that, don't Dispose it.</summary>
        public HttpClient ExternalHttpClient { get; set; } = null;

        /// <summary>
        /// Each call returns a new client that the caller must dispose. Accept, User-Agent and
        /// Timeout are set as defaults, so they apply to every request sent through that client.
        /// </summary>
        private HttpClient CreateProxyClient()
        {
            HttpClient client;
            if (IgnoreLocalhostCertificateErrors)
            {
                var handler = new HttpClientHandler();
                handler.ServerCertificateCustomValidationCallback += (message, cert, chain, errors) =>
                {
                    // Only the loopback hosts bypass validation. Every other host passes only when
                    // there are no policy errors, which matches default validation.
                    return ((message.RequestUri.Host == "localhost" || message.RequestUri.Host == "127.0.0.1"))
                        ? true
                        : errors == System.Net.Security.SslPolicyErrors.None;
                };
                // disposeHandler: true ensures that disposing the client also disposes the custom
                // handler.
                client = new HttpClient(handler, disposeHandler: true);
            }
            else
            {
                client = new HttpClient();
            }

            // Set default headers
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json")
            );
            client.DefaultRequestHeaders.UserAgent.ParseAdd("TalleRex/3");
            // Timeout is read once, at creation, so changing it later has no effect on a client
            // that already exists.
            client.Timeout = Timeout;
            return client;
        }

        /// <summary>
        /// ownsClient tells the caller whether it must dispose the returned client.
        /// ExternalHttpClient is returned with ownsClient false, so it is never disposed here.
        /// </summary>
        private HttpClient GetHttpClient(out bool ownsClient)
        {
            if (this.ExternalHttpClient != null)
            {
                ownsClient = false;
                return this.ExternalHttpClient;
            }
            ownsClient = true;
            return this.CreateProxyClient();
        }

        /// <summary>
        /// Uses Bearer when JwtToken is non-empty. Otherwise it uses Basic with base64 of
        /// "Username:Password" encoded as ISO-8859-1. For example, "u" and "p" give the bytes of
        /// "u:p", which encode to "dTpw". A null Username or Password concatenates as an empty
        /// string.
        /// </summary>
        protected void AuthorizeRequest(HttpRequestMessage request)
        {
            if (!string.IsNullOrEmpty(this.JwtToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.JwtToken);
                return;
            }
            else
            {
                string svcCredentials = Convert.ToBase64String(
                    Encoding.GetEncoding("ISO-8859-1")
                            .GetBytes(this.Username + ":" + this.Password)
                );
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", svcCredentials);
            }
        }

        /// <summary>
        /// Same choice as the request overload, but it writes into DefaultRequestHeaders, so it
        /// covers every request the client sends. The delegate path calls it on each freshly
        /// created client.
        /// </summary>
        protected void AuthorizeRequest(HttpClient client)
        {
            if (!string.IsNullOrEmpty(this.JwtToken))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this.JwtToken);
                return;
            }
            else
            {
                string svcCredentials = Convert.ToBase64String(
                    Encoding.GetEncoding("ISO-8859-1")
                            .GetBytes(this.Username + ":" + this.Password)
                );
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", svcCredentials);
            }
        }

        /// <summary>
        /// Runs only when Config and its ProviderSettings are both set. It serializes
        /// ServerProxyConfigurator.Settings(Config) with Newtonsoft's default settings, not
        /// JsonSettings, into a single "Settings" header.
        /// </summary>
        protected void AddSettingsHeader(HttpRequestMessage request)
        {
            if (this.Config != null && this.Config.ProviderSettings != null)
            {
                string settingsString = JsonConvert.SerializeObject(ServerProxyConfigurator.Settings(this.Config));
                request.Headers.Add("Settings", settingsString);
            }
        }

        /// <summary>
        /// The delegate path calls this once per new client, so the header is added to that
        /// client's defaults exactly once.
        /// </summary>
        protected void AddSettingsHeader(HttpClient client)
        {
            if (this.Config != null && this.Config.ProviderSettings != null)
            {
                string settingsString = JsonConvert.SerializeObject(ServerProxyConfigurator.Settings(this.Config));
                client.DefaultRequestHeaders.Add("Settings", settingsString);
            }
        }

        /// <summary>
        /// config.ServerSettings and config.Settings must be non-null, because their members are
        /// read directly. Each call replaces Config with a new ServerProxyConfigurator built from
        /// the same config.
        /// </summary>
        public void Configure(IRemoteServerProxyConfiguration config)
        {
            this.EnviromentHelper = new ApiEnviromentHelper(config.ServerUrl);
            this.Username = config.Username;
            this.Password = config.Password;
            this.JwtToken = config.JwtToken;
            this.ServerUrl = config.ServerUrl;
            this.ServerId = config.ServerSettings.ServerId;
            this.Settings = config.Settings.Settings;

            // This must be set before a request creates its client, because CreateProxyClient
            // copies the value at that moment.
            this.Timeout = config.Timeout;

            this.Config = new ServerProxyConfigurator
            {
                ProviderSettings = config.ProviderSettings,
                Password = config.Password,
                ServerSettings = config.ServerSettings,
                Timeout = config.Timeout
            };
        }

        /// <summary>
        /// Uses reflection to pass config as the single constructor argument, so T needs a public
        /// constructor taking one parameter that accepts it. If no constructor matches, Activator
        /// throws MissingMethodException.
        /// </summary>
        public static T New<T>(IServiceProxyConfiguration config = null)
        {
            return (T)Activator.CreateInstance(typeof(T), config);
        }

        private string PrepareUrl(Uri uri)
        {
            return uri.Scheme + "://" + uri.Authority + uri.AbsolutePath.Replace("//", "/%A0/") + uri.Query;
        }
        // Event that fires when a service proxy encounters a JWT that it needs to refresh
        public static event EventHandler InvalidToken;

        /// <summary>
        /// Copies the delegate into a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot cause a null dereference.
        /// </summary>
        public static void OnInvalidToken(object sender, EventArgs args)
        {
            EventHandler handler = InvalidToken;
            handler?.Invoke(sender, args);
        }

        /// <summary>
        /// Every exception inside the try, including InvalidTokenException,
        /// InvalidServerPasswordException, WebException, timeouts and cancellation, is caught and
        /// returned as a failed ApiResponse. As a result, callers of the POST path never see those
        /// exceptions thrown.
        /// </summary>
        protected async Task<ApiResponse<TOut>> SendPostRequestAsync<TOut, TIn>(Uri uri, TIn data,
        bool useAuthorization = true, CancellationToken cancellationToken = default)
        {
            try
            {
                // If the data is already HttpContent, don't serialize it
                HttpContent content = data is HttpContent c ? c : SerializeToJsonStringContent(data);

                var request = new HttpRequestMessage(HttpMethod.Post, PrepareUrl(uri))
                {
                    Content = content
                };

                // Accept JSON but don't assume the response is JSON
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Setting Accept and User-Agent on the request itself means they are sent even
                // when ExternalHttpClient is used, since that client lacks the defaults that
                // CreateProxyClient adds.
                request.Headers.TryAddWithoutValidation("User-Agent", "TalleRex/3");

                // If 'useAuthorization' is true, authorize using the current jwt token value
                if (useAuthorization)
                {
                    this.AuthorizeRequest(request);
                }

                // Add the current config settings to a json header
                this.AddSettingsHeader(request);

                // Any status mapping that throws inside SendRequestAsync ends up in the catch
                // below.
                return await SendRequestAsync<TOut>(request, cancellationToken);
            }
            catch (Exception ex)
            {
                return ApiResponse<TOut>.Fail(new FailedApiResponse(ex));
            }
        }

        //Use to specify methods that should use CYNEDEXTrl's JSON converter
        private static StringContent SerializeToJsonStringContent<TIn>(TIn data)
        {
            // The body is sent as UTF-8 with content type application/json. Because it uses
            // JsonSettings, it includes $type metadata and DataTable conversion.
            return new StringContent(
                JsonConvert.SerializeObject(data, Formatting.Indented, JsonSettings),
                Encoding.UTF8,
                "application/json");
        }

        /// <summary>
        /// Runs the generic overload with TOut set to object, so a success body is deserialized as
        /// an untyped object before being returned as ApiResponse.
        /// </summary>
        protected async Task<ApiResponse> SendPostRequestAsync<TIn>(Uri uri, TIn data,
        bool useAuthorization = true, CancellationToken cancellationToken = default)
        {
            return await this.SendPostRequestAsync<object, TIn>(uri, data, useAuthorization, cancellationToken);
        }

        /// <summary>
        /// Supplies the JSON reader to the core message overload. The reader runs only after the
        /// status checks pass, so error bodies never reach JsonReadSettings.
        /// </summary>
        private async Task<ApiResponse<TOut>> SendRequestAsync<TOut>(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await this.SendRequestAsync<TOut>(request,
                // Only fires if the response is OK — handle JSON here
                async message =>
                {
                    string responseContent = await message.Content.ReadAsStringAsync();
                    // Offload JSON deserialization to thread pool to avoid blocking caller's thread
                    // DataTables can be large - don't block UI/PowerShell thread
                    return await Task.Run(() => JsonConvert.DeserializeObject<TOut>(responseContent, JsonReadSettings));
                },
                cancellationToken
            );
        }

        /// <summary>
        /// This is the core of the message path. The client comes from GetHttpClient, and the
        /// finally block disposes it only when it was created here.
        /// </summary>
        private async Task<ApiResponse<TOut>> SendRequestAsync<TOut>(HttpRequestMessage request, Func<HttpResponseMessage, Task<TOut>> resultTask,
        CancellationToken cancellationToken)
        {
            var client = this.GetHttpClient(out bool ownsClient);
            try
            {
                //This is where hte SendAsync actually happens
                var response = await client.SendAsync(request, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            // 401 = Authentication failure
                            // If we have a Server Id, then it's an server auth problem.
                            if (this.Config?.ServerSettings?.ServerId > 0)
                            {
                                throw new InvalidServerPasswordException(this.Config.ServerSettings.ServerId, this.ServerUrl, this.Password);
                            }
                            // Otherwise this is an TalleRex login problem using an expired token.
                            else
                            {
                                throw new InvalidTokenException();
                            }

                        case System.Net.HttpStatusCode.BadRequest:      // 400
                        case System.Net.HttpStatusCode.Forbidden:       // 403
                        case System.Net.HttpStatusCode.InternalServerError: // 500
                            // The outer try covers a failure while reading the body and turns it
                            // into a WebException carrying the reason phrase. The inner try covers
                            // a body that is not JSON, which then becomes the Message text as-is.
                            try
                            {
                                var res = await response.Content.ReadAsStringAsync();
                                FailedApiResponse failedReponse;
                                try
                                {
                                    failedReponse = JsonConvert.DeserializeObject<FailedApiResponse>(res);
                                }
                                catch
                                {
                                    failedReponse = new FailedApiResponse { Message = res };
                                }
                                return ApiResponse<TOut>.Fail(failedReponse);
                            }
                            catch
                            {
                                throw new WebException(response.ReasonPhrase);
                            }

                        case System.Net.HttpStatusCode.TooManyRequests: // 429
                        case System.Net.HttpStatusCode.ServiceUnavailable: // 503
                            // Only the delta form of Retry-After is used. A header in date form,
                            // or no header at all, leaves this null. For example, "Retry-After:
                            // 30" gives 30, and the fallback message ends ". Retry after 30
                            // seconds.".
                            double? retrySeconds = response.Headers.RetryAfter?.Delta?.TotalSeconds;
                            try
                            {
                                var res = await response.Content.ReadAsStringAsync();
                                FailedApiResponse failedReponse;
                                try
                                {
                                    // When the body parses as FailedApiResponse, the retry hint is
                                    // not added to the message.
                                    failedReponse = JsonConvert.DeserializeObject<FailedApiResponse>(res);
                                }
                                catch
                                {
                                    // Try to extract message from response content or provide fallback
                                    failedReponse = new FailedApiResponse
                                    {
                                        Message = $"Server returned {(int)response.StatusCode} ({response.ReasonPhrase})" +
                                                  (retrySeconds.HasValue ? $". Retry after {retrySeconds:F0} seconds." : "")
                                    };
                                }
                                return ApiResponse<TOut>.Fail(failedReponse);
                            }
                            catch
                            {
                                throw new WebException(response.ReasonPhrase);
                            }

                        default:
                            // Any other failure status, such as 404 or 502, throws WebException,
                            // which carries only the reason phrase and no body content.
                            throw new WebException(response.ReasonPhrase);
                    }
                }

                //The HttpResponse was OK, now use that and deserialize or get a byte array in the result.
                return ApiResponse<TOut>.Ok(await resultTask(response));
            }
            finally
            {
                // Runs after resultTask has consumed the response, so the body is read before the
                // client goes away.
                if (ownsClient) client.Dispose();
            }
        }

        // SendRequestAsync expecting JSON responses, with binary variant below
        private async Task<ApiResponse<TOut>> SendRequestAsync<TOut>(Func<HttpClient, CancellationToken, Task<HttpResponseMessage>> requestTask,
            bool useAuthorization = true, CancellationToken cancellationToken = default)
        {
            // This is the JSON variant of the delegate path. It has the same deserialization as
            // the message path, with the same thread-pool offload.
            return await this.SendRequestAsync<TOut>(requestTask,
                async (message) =>
                {
                    // Get string for JSON deserialization in a lambda
                    string responseContent = await message.Content.ReadAsStringAsync();
                    // Offload JSON deserialization to thread pool to avoid blocking caller's thread
                    // DataTables can be large - don't block UI/PowerShell thread
                    return await Task.Run(() => JsonConvert.DeserializeObject<TOut>(responseContent, JsonReadSettings));
                },
                useAuthorization,
                cancellationToken);
        }

        /// <summary>
        /// This is the binary variant. On success, the body is returned as raw bytes without any
        /// deserialization.
        /// </summary>
        private async Task<ApiResponse<byte[]>> SendRequestAsync(
                Func<HttpClient, CancellationToken, Task<HttpResponseMessage>> requestTask,
                bool useAuthorization = true,
                CancellationToken cancellationToken = default)
        {
            return await this.SendRequestAsync<byte[]>(
                    requestTask,
                    async (message) =>
                    {
                        // Get bytes from content, that's all there is to it
                        return await message.Content.ReadAsByteArrayAsync();
                    },
                    useAuthorization,
                    cancellationToken);
        }

        /// <summary>
        /// This is the core of the delegate path. It always creates a fresh client and ignores
        /// ExternalHttpClient. requestTask receives that client with auth and settings already in
        /// its default headers, chooses the method and URL itself, and PrepareUrl is not applied.
        /// </summary>
        private async Task<ApiResponse<TOut>> SendRequestAsync<TOut>(
                 Func<HttpClient, CancellationToken, Task<HttpResponseMessage>> requestTask,
                 Func<HttpResponseMessage, Task<TOut>> resultTask,
                 bool useAuthorization = true,
                 CancellationToken cancellationToken = default)
        {
            var client = this.CreateProxyClient();
            try
            {
                //If 'useAuthorization' is true, authorize using the current jwt token value
                if (useAuthorization)
                    this.AuthorizeRequest(client);

                //Add the current config settings to a json header
                this.AddSettingsHeader(client);

                // There is no catch on this path, so exceptions from requestTask and from the
                // status mapping below propagate to the caller instead of becoming failed
                // responses.
                var response = await requestTask(client, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            // Written as an explicit null check, it behaves the same as the lifted
                            // comparison in the message path: it throws
                            // InvalidServerPasswordException only when ServerId is greater than 0.
                            if (Config?.ServerSettings != null && Config.ServerSettings.ServerId > 0)
                                throw new InvalidServerPasswordException(Config.ServerSettings.ServerId, ServerUrl, Password);
                            else
                                throw new InvalidTokenException();

                        case System.Net.HttpStatusCode.BadRequest:
                        case System.Net.HttpStatusCode.Forbidden:
                        case System.Net.HttpStatusCode.InternalServerError:
                            try
                            {
                                var res = await response.Content.ReadAsStringAsync();
                                FailedApiResponse failedReponse;
                                try
                                {
                                    failedReponse = JsonConvert.DeserializeObject<FailedApiResponse>(res);
                                }
                                catch
                                {
                                    failedReponse = new FailedApiResponse { Message = res };
                                }
                                return ApiResponse<TOut>.Fail(failedReponse);
                            }
                            catch
                            {
                                throw new WebException(response.ReasonPhrase);
                            }

                        case System.Net.HttpStatusCode.TooManyRequests:
                        case System.Net.HttpStatusCode.ServiceUnavailable:
                            // Same fallback as the message path. The retry seconds appear only
                            // when the body is not valid FailedApiResponse JSON.
                            double? retrySeconds = response.Headers.RetryAfter?.Delta?.TotalSeconds;
                            try
                            {
                                var res = await response.Content.ReadAsStringAsync();
                                FailedApiResponse failedReponse;
                                try
                                {
                                    failedReponse = JsonConvert.DeserializeObject<FailedApiResponse>(res);
                                }
                                catch
                                {
                                    // Try to extract message from response content or provide fallback
                                    failedReponse = new FailedApiResponse
                                    {
                                        Message = $"Server returned {(int)response.StatusCode} ({response.ReasonPhrase})" +
                                                  (retrySeconds.HasValue ? $". Retry after {retrySeconds:F0} seconds." : "")
                                    };
                                }
                                return ApiResponse<TOut>.Fail(failedReponse);
                            }
                            catch
                            {
                                throw new WebException(response.ReasonPhrase);
                            }

                        default:
                            throw new WebException(response.ReasonPhrase);
                    }
                }

                // Apply resultTask (binary or JSON)
                return ApiResponse<TOut>.Ok(await resultTask(response));
            }
            finally
            {
                // Unconditional, because this path always owns the client it created.
                client.Dispose();
            }
        }

    }
}
