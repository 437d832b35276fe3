/*
 * Base class for REST callers. Each request creates its own HttpClient, sets the base address
 * mapped through MicrosoftCloudAddresses.Map, adds an Accept header and caller headers, sends, and
 * deserializes the body with Newtonsoft.Json. Non-success responses go to HandleErrorResponse,
 * supplied by derived classes; if it returns, the body is still read and deserialized. Only the
 * object-body Post<T> and the three Get methods go through SendWithThrottleRetry, which retries
 * only when a derived class raises MaxThrottleRetries above zero. The two Post methods returning
 * HttpResponseMessage hand the raw response back without error handling.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Providers.Base.Common;
using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

public abstract class RestRequestManager
{
    /// <summary>
    /// Caps only the computed backoff in seconds; a server-supplied Retry-After is used as given.
    /// </summary>
    private const int MaxBackoffSeconds = 32;
    /// <summary>
    /// Mapped once here and applied as BaseAddress on every client, so relative uriRequest values
    /// resolve against it.
    /// </summary>
    private readonly Uri _baseUrl;

    protected RestRequestManager(Uri baseUrl)
    {
        _baseUrl = MicrosoftCloudAddresses.Map(baseUrl);
    }

    /// <summary>
    /// How many times to retry a throttled (429) call before the error is handled as before.
    /// Defaults to 0 — a callsite opts into resilience explicitly.
    /// </summary>
    protected virtual int MaxThrottleRetries => 0;

    /// <summary>
    /// Sends the request, retrying throttled responses for every request type and transient
    /// faults only for idempotent calls.
    /// </summary>
    private async Task<HttpResponseMessage> SendWithThrottleRetry(
        Func<Task<HttpResponseMessage>> send,
        bool isIdempotent)
    {
        // Counts retries already made, so with MaxThrottleRetries = 3 the request is sent at most
        // four times.
        var attempt = 0;
        while (true)
        {
            // send is invoked anew for each attempt, so every retry builds a fresh request instead
            // of resending a spent one.
            var response = await send();
            // The last failed response is returned undisposed so the caller's error handling can
            // still read its body.
            if (response.IsSuccessStatusCode
                || attempt >= MaxThrottleRetries
                || !ShouldRetry(response.StatusCode, isIdempotent))
                return response;

            var delay = GetRetryDelay(response, attempt);

            // The discarded response is disposed before waiting so its connection is released
            // during the delay.
            response.Dispose();

            await Task.Delay(delay);
            attempt++;
        }
    }

    private static bool ShouldRetry(HttpStatusCode statusCode, bool isIdempotent)
    {
        // The instructions to retry a throttled request apply to every request type.
        if (statusCode == HttpStatusCode.TooManyRequests) return true;

        // 503 and 504 are transient faults, which is a different question. Retrying a POST
        // that died after committing server-side would create the record twice, so a
        // non-idempotent call that fails this way must surface the error, not resend.
        return isIdempotent
               && (statusCode == HttpStatusCode.ServiceUnavailable
                   || statusCode == HttpStatusCode.GatewayTimeout);
    }

    /// <summary>
    /// Precedence is a positive Retry-After delta, then a future Retry-After date, then
    /// 2^(attempt+1) seconds. That backoff gives 2, 4, 8, 16 and 32 seconds, and stays at 32 after
    /// that.
    /// </summary>
    private static TimeSpan GetRetryDelay(HttpResponseMessage response, int attempt)
    {
        var retryAfter = response.Headers?.RetryAfter;

        // A zero or negative delta falls through to the date and backoff checks.
        if (retryAfter?.Delta is { } delay && delay > TimeSpan.Zero) return delay;

        if (retryAfter?.Date is { } date)
        {
            var wait = date - DateTimeOffset.UtcNow;
            if (wait > TimeSpan.Zero) return wait;
        }

        // Exponential backoff, bounded so a persistent 429 cannot wedge the async path.
        var exponential = Math.Pow(2, attempt + 1);
        return TimeSpan.FromSeconds(Math.Min(exponential, MaxBackoffSeconds));
    }

    public async Task<T?> Put<T>(string uriRequest, string contentType, HeaderParameters? headerParameters, T bodyObject)
    {
        // The client is local to this call, so the default headers set on it affect only this
        // request.
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await client.PutAsJsonAsync(uriRequest, bodyObject);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        // The body is read after error handling; an empty body deserializes to null.
        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    public async Task<T?> Patch<T>(string uriRequest, string contentType, HeaderParameters? headerParameters, T bodyObject)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await client.PatchAsJsonAsync(uriRequest, bodyObject);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    public async Task<T?> Post<T>(string uriRequest, string contentType, HeaderParameters? headerParameters, T bodyObject)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await client.PostAsJsonAsync(uriRequest, bodyObject);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    /// <summary>
    /// The only Post that retries; since it passes isIdempotent false, only 429 responses are
    /// resent.
    /// </summary>
    public async Task<T?> Post<T>(string uriRequest, HeaderParameters? headerParameters, string contentType, object bodyObject)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await SendWithThrottleRetry(
            () => PostJson(client, uriRequest, bodyObject), isIdempotent: false);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    /// <summary>
    /// The form content supplies its own body type; contentType only sets the Accept header.
    /// </summary>
    public async Task<T?> Post<T>(string uriRequest, string contentType, HeaderParameters? headerParameters, FormUrlEncodedContent encodedContent)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await client.PostAsync(uriRequest, encodedContent);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    public async Task<HttpResponseMessage> Post(string uriRequest, HeaderParameters? headerParameters, string contentType, object bodyObject)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        // No retry and no status check here; the caller must inspect and dispose the returned
        // response.
        var response = await PostJson(client, uriRequest, bodyObject);

        return response;
    }

    /// <summary>A Newtonsoft body (JObject, as the Azure clients build theirs) is written by Newtonsoft; System.Text.Json would write its tokens as arrays.</summary>
    private static Task<HttpResponseMessage> PostJson(HttpClient client, string uriRequest, object bodyObject) => bodyObject is Newtonsoft.Json.Linq.JToken token
        ? client.PostAsync(uriRequest, new StringContent(token.ToString(Formatting.None), System.Text.Encoding.UTF8, "application/json"))
        : client.PostAsJsonAsync(uriRequest, bodyObject);

    /// <summary>
    /// Sends an empty body and no Accept header, using the header-only InitRestClient overload.
    /// </summary>
    public async Task<HttpResponseMessage> Post(string uriRequest, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(headerParameters, client);

        var response = await client.PostAsync(uriRequest, null);

        return response;
    }

    public async Task<T?> Get<T>(string uriRequest, string contentType, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await SendWithThrottleRetry(
            () => client.GetAsync(uriRequest), isIdempotent: true);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        return await Task.Run(() => JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result));
    }

    public async Task<KeyValuePair<T?, HttpResponseHeaders>> GetWithHeaders<T>(string uriRequest, string contentType, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await SendWithThrottleRetry(
            () => client.GetAsync(uriRequest), isIdempotent: true);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        var objectResult = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        // The response headers are returned with the body so callers can read values such as
        // paging or throttling headers.
        return new KeyValuePair<T?, HttpResponseHeaders>(objectResult, response.Headers);
    }

    public async Task<string> Get(string uriRequest, string contentType, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(contentType, headerParameters, client);

        var response = await SendWithThrottleRetry(
            () => client.GetAsync(uriRequest), isIdempotent: true);

        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }

        // Returns the raw body text without deserializing it.
        return await Task.Run(() => response.Content.ReadAsStringAsync().Result);
    }

    /// <summary>
    /// Called for every non-success status that remains after any retries; derived classes decide
    /// whether to throw.
    /// </summary>
    protected abstract void HandleErrorResponse(HttpResponseMessage response);

    protected void InitRestClient(string contentType, HeaderParameters? headerParameters, HttpClient client)
    {
        client.BaseAddress = _baseUrl;
        // contentType becomes the Accept header, not the request body's Content-Type.
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

        if (headerParameters != null)
        {
            foreach (var key in headerParameters)
            {
                // DefaultRequestHeaders.Add rejects content headers such as Content-Type, so those
                // cannot be passed through headerParameters.
                client.DefaultRequestHeaders.Add(key.Key, key.Value);
            }
        }
    }


    /// <summary>
    /// Same as the other overload but adds no Accept header.
    /// </summary>
    protected void InitRestClient(HeaderParameters? headerParameters, HttpClient client)
    {
        client.BaseAddress = _baseUrl;

        if (headerParameters != null)
        {
            foreach (var key in headerParameters)
            {
                client.DefaultRequestHeaders.Add(key.Key, key.Value);
            }
        }
    }
}
