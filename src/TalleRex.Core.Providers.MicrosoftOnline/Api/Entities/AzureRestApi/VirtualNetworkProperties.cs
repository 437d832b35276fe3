/*
 * Maps a virtual network's provisioning state, its address space of CIDR prefixes, and its
 * subnets.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class VirtualNetworkProperties
{
    [JsonProperty("provisioningState")] public string ProvisioningState { get; set; }

    [JsonProperty("addressSpace")] public AddressSpace AddressSpace { get; set; }

    [JsonProperty("subnets")] public Subnet[] Subnets { get; set; }
}
