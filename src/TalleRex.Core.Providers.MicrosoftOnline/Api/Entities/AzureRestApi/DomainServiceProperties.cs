/*
 * Maps the properties object of a domain service: tenant, domain name, subnet, controller
 * addresses and status strings.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class DomainServiceProperties
{
    [JsonProperty("tenantId")] public string? TenantId { get; set; }

    [JsonProperty("domainName")] public string? DomainName { get; set; }

    [JsonProperty("subnetId")] public string? SubnetId { get; set; }

    /// <summary>
    /// The JSON key is singular, but it binds to an array, so the response must supply a list under
    /// that name.
    /// </summary>
    [JsonProperty("domainControllerIpAddress")]
    public string[]? DomainControllerIpAddresses { get; set; }

    [JsonProperty("serviceStatus")] public string? ServiceStatus { get; set; }

    [JsonProperty("provisioningState")] public string? ProvisioningState { get; set; }
}
