using System.Net;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using System.Net.Http.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

/// <summary>
/// Sends requests to Azure Resource Manager (paths relative to https://management.azure.com/);
/// a failed status becomes an <see cref="AzureRestApiException"/> carrying the status and the
/// code and message of the ARM error body.
/// </summary>
public class AzureRestApiRequestManager : RestRequestManager
{
    public const string ManagementUrl = "https://management.azure.com/";

    public AzureRestApiRequestManager() : base(new Uri(ManagementUrl))
    {
    }

    public new Task<T?> Get<T>(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters)
    {
        return base.Get<T>(uriRequest, contentTypeHeader, headerParameters);
    }

    /// <summary>
    /// PUT of a body, the answer read as T. (Declared here, the base's Put&lt;T&gt;(..., T) is not a
    /// candidate, so a call without a type argument takes the untyped Put below.)
    /// </summary>
    public async Task<T?> Put<T>(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters, object bodyObject)
    {
        var response = await Put(uriRequest, contentTypeHeader, headerParameters, bodyObject);
        return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
    }

    public async Task<HttpResponseMessage> Put(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters, object bodyObject)
    {
        using var client = new HttpClient();
        InitRestClient(contentTypeHeader, headerParameters, client);
        var response = await client.PutAsJsonAsync(uriRequest, bodyObject);
        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }
        return response;
    }

    public new Task<T?> Post<T>(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters, FormUrlEncodedContent encodedContent)
    {
        return base.Post<T>(uriRequest, contentTypeHeader, headerParameters, encodedContent);
    }

    public Task<T?> Post<T>(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters, JObject bodyObject)
    {
        return base.Post<T>(uriRequest, headerParameters, contentTypeHeader, bodyObject);
    }

    /// <summary>
    /// POST with no body.
    /// </summary>
    public Task<T?> Post<T>(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters)
    {
        return base.Post<T>(uriRequest, contentTypeHeader, headerParameters, new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()));
    }

    public Task<HttpResponseMessage> Post(string uriRequest, string contentTypeHeader, HeaderParameters? headerParameters, object bodyObject)
    {
        return base.Post(uriRequest, headerParameters, contentTypeHeader, bodyObject);
    }

    public async Task<HttpResponseMessage> Delete(string uriRequest, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(headerParameters, client);
        var response = await client.DeleteAsync(uriRequest);
        if (!response.IsSuccessStatusCode)
        {
            HandleErrorResponse(response);
        }
        return response;
    }

    /// <summary>
    /// The status of a HEAD request; no status is an error here.
    /// </summary>
    public async Task<HttpStatusCode> Head(string uriRequest, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(headerParameters, client);
        using var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Head, uriRequest));
        return response.StatusCode;
    }

    /// <summary>
    /// The status of a GET request; no status is an error here.
    /// </summary>
    public async Task<HttpStatusCode> GetStatusCode(string uriRequest, HeaderParameters? headerParameters)
    {
        using var client = new HttpClient();
        InitRestClient(headerParameters, client);
        using var response = await client.GetAsync(uriRequest);
        return response.StatusCode;
    }

    protected override void HandleErrorResponse(HttpResponseMessage response)
    {
        var statusCode = (int)response.StatusCode;
        var content = response.Content.ReadAsStringAsync().Result;
        string? errorCode = null;
        string? message = null;
        try
        {
            // ARM errors come as {"error": {"code": "...", "message": "..."}}.
            var error = JObject.Parse(content)["error"];
            errorCode = error?["code"]?.ToString();
            message = error?["message"]?.ToString();
        }
        catch (Exception)
        {
            // not a JSON body: the raw text is used below
        }

        throw new AzureRestApiException(statusCode,
            errorCode ?? response.StatusCode.ToString(),
            message ?? $"{statusCode} {response.StatusCode} {content}");
    }
}
