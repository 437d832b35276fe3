/*
 * Reads and updates the tenant's device registration policy through the Graph REST client
 * inherited from the base class, blocking on each asynchronous call. The update reads the beta
 * policy as raw JSON, removes four properties, sets the device quota and writes the whole object
 * back with PUT.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientDeviceSettings : GraphRestApiClientBase
{
    public GraphRestApiClientDeviceSettings(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory) {}

    public GraphDeviceRegistrationServicePolicy GetDeviceRegistrationServicePolicy()
    {
        string url = $"{GraphUrl}/policies/deviceRegistrationPolicy";
        return RestApiClient.GetAsync<GraphDeviceRegistrationServicePolicy>(url).Result;
    }

    public void UpdateDeviceRegistrationServicePolicy(int userDeviceQuota)
    {
        string url = $"{GraphBetaUrl}/policies/deviceRegistrationPolicy";
        // Reading into a JObject keeps every returned property, including ones the typed entity
        // does not model, so they go back unchanged in the PUT; a null result throws before
        // anything is sent.
        var policy = RestApiClient.GetAsync<JObject>(url).Result
                     ?? throw new System.InvalidOperationException("Could not retrieve device registration policy");

        // The OData context and the identity fields are taken out so that only the policy settings
        // are sent back.
        policy.Remove("@odata.context");
        policy.Remove("id");
        policy.Remove("displayName");
        policy.Remove("description");
        policy["userDeviceQuota"] = userDeviceQuota;

        RestApiClient.PutAsync<JObject>(url, policy).Wait();
    }
}
