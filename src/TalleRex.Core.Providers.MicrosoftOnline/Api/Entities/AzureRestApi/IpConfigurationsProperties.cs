/*
 * Maps the properties of one IP configuration: its subnet, private address and allocation method,
 * a public address reference, and whether it is primary.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class IpConfigurationsProperties
{
    [JsonProperty("provisioningState")] public string ProvisioningState { get; set; }

    [JsonProperty("subnet")] public Subnet Subnet { get; set; }

    [JsonProperty("privateIPAddress")] public string? PrivateIPAddress { get; set; }

    [JsonProperty("privateIPAllocationMethod")]
    public string? PrivateIPAllocationMethod { get; set; }

    /// <summary>
    /// The public address arrives only as a reference holding an id, not as the address text
    /// itself.
    /// </summary>
    [JsonProperty("publicIPAddress")] public SubnetResourceReference PublicIPAddress { get; set; }

    /// <summary>
    /// This is nullable, so a missing "primary" key stays null instead of reading as false.
    /// </summary>
    [JsonProperty("primary")] public bool? Primary { get; set; }
}
