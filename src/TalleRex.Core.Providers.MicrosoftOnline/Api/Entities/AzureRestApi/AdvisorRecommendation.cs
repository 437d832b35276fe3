using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// An Advisor recommendation resource; its "properties" object is the Recommendation.
/// </summary>
public class AdvisorRecommendation
{
    [JsonProperty("id")] public string Id { get; set; }
    [JsonProperty("name")] public string Name { get; set; }
    [JsonProperty("type")] public string Type { get; set; }
    [JsonProperty("properties")] public Recommendation Recommendation { get; set; }
}
