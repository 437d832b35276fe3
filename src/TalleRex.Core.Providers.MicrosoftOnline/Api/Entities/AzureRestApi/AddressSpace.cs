using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Address blocks of a virtual network.
/// </summary>
public class AddressSpace
{
    /// <summary>
    ///     Gets or sets a list of address blocks reserved for this virtual network in CIDR notation.
    /// </summary>
    [JsonProperty("addressPrefixes")]
    public string[] AddressPrefixes { get; set; }
}
