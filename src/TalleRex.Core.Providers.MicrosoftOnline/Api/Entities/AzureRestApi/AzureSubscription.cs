/*
 * Maps one subscription entry from a JSON response through Newtonsoft.Json attributes, with the
 * policies nested in their own type.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class AzureSubscription
{
    [JsonProperty("id")] public string Id { get; set; }

    [JsonProperty("authorizationSource")] public string AuthorizationSource { get; set; }

    /// <summary>
    /// The elements are typed as object, so Newtonsoft.Json keeps each tenant entry's JSON shape
    /// without mapping it to a class.
    /// </summary>
    [JsonProperty("managedByTenants")] public object[] ManagedByTenants { get; set; }

    [JsonProperty("subscriptionId")] public string SubscriptionId { get; set; }

    [JsonProperty("tenantId")] public string TenantId { get; set; }

    [JsonProperty("displayName")] public string DisplayName { get; set; }

    [JsonProperty("state")] public string State { get; set; }

    [JsonProperty("subscriptionPolicies")] public AzureSubscriptionsPolicies SubscriptionPolicies { get; set; }
}
