using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Properties of a subnet.
/// </summary>
public class SubnetProperties
{
    /// <summary>
    ///     Gets or sets the address prefix for the subnet.
    /// </summary>
    [JsonProperty("addressPrefix")]
    public string AddressPrefix { get; set; }

    /// <summary>
    ///     Gets or sets the provisioning state of the subnet resource. For example: 'Succeeded'.
    /// </summary>
    [JsonProperty("provisioningState")]
    public string ProvisioningState { get; set; }

    /// <summary>
    ///     Gets or sets a reference to the subnet's associated network security group resource, if any.
    /// </summary>
    [JsonProperty("networkSecurityGroup")]
    public SubnetResourceReference NetworkSecurityGroup { get; set; }
}
