using Microsoft.Identity.Client;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// GraphRestApiClientUserAuthenticationMethodStates class is responsible for communicating with the Graph REST API
/// to access user authentication method states endpoints.
/// </summary>
public class GraphRestApiClientUserAuthenticationMethodStates : GraphRestApiClientBase
{
    public GraphRestApiClientUserAuthenticationMethodStates(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    /// <summary>
    /// Gets the authentication method requirements for a specific user.
    /// </summary>
    /// <param name="azureObjectId">The Azure AD object ID of the user.</param>
    /// <returns>The authentication method requirements for the specified user, or null if not found.</returns>
    public async Task<GraphUserAuthenticationMethodRequirements> GetAuthenticationMethodRequirements(string azureObjectId)
    {
        // The object id is concatenated unencoded into the beta endpoint path, so it must already
        // be a plain id.
        var apiFunctionUrl = "https://graph.microsoft.com/beta/users/" + azureObjectId + "/authentication/requirements";

        var response       = await this.RestApiClient.GetAsyncResponseMessage(apiFunctionUrl);

        // A 404 means the user has no requirements resource or does not exist; callers get null
        // instead of an exception.
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }

        // Any other non-success status becomes an exception carrying the endpoint, numeric status
        // and response body, so the caller can see Graph's error text.
        if (response.StatusCode!=HttpStatusCode.OK)
        {
            // Reads the body synchronously inside an async method, blocking the thread until the
            // error text arrives.
            var message=response.Content.ReadAsStringAsync().Result;
            throw new Exception($"Unxpected error on calling API endpoint:'{apiFunctionUrl}'. Status Code:'{(int)response.StatusCode}'. Message:'{message}'");
        }

        return   await RestApiClient.ProcessAsyncResponseMessage<GraphUserAuthenticationMethodRequirements>(response); 
    }

    /// <summary>
    /// Updates the authentication method requirements for a specific user.
    /// </summary>
    /// <param name="azureObjectId">The Azure AD object ID of the user.</param>
    /// <param name="requirements">The authentication method requirements to set.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task UpdateAuthenticationMethodRequirements(string azureObjectId, GraphUserAuthenticationMethodRequirements requirements)
    {
        string apiFunctionUrl = $"https://graph.microsoft.com/beta/users/{azureObjectId}/authentication/requirements";
        // Null properties are left out of the PATCH body, so only the fields set on requirements
        // are sent and others keep their current values.
        string payloadJson    =  JsonConvert.SerializeObject(requirements, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        // Unlike the read, no status check happens here; error handling is whatever PatchAsync
        // does.
        await RestApiClient.PatchAsync(apiFunctionUrl, payloadJson);
    }
}
