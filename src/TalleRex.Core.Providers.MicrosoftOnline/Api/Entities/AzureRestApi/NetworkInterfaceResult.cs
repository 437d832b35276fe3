/*
 * Wraps the "value" array of network interfaces. No paging link is mapped here.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class NetworkInterfaceResult
{
    [JsonProperty("value")] public NetworkInterface[]? NetworkInterfaces { get; set; }
}
