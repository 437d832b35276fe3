using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// One page of Microsoft.Advisor/recommendations; NextLink is absolute, null on the last page.
/// </summary>
public class AdvisorRecommendations
{
    [JsonProperty("value")] public List<AdvisorRecommendation> Value { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
