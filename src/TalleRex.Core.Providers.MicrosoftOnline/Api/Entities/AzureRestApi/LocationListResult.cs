using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// The locations of a subscription.
/// </summary>
public class LocationListResult
{
    [JsonProperty("value")] public AzureLocation[] AzureLocations { get; set; }
}
