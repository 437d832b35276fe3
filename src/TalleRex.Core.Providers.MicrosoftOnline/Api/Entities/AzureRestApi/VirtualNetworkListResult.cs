/*
 * Wraps the "value" array of virtual networks. No paging link is mapped.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class VirtualNetworkListResult
{
    [JsonProperty("value")] public VirtualNetwork[] VirtualNetworks { get; set; }
}
