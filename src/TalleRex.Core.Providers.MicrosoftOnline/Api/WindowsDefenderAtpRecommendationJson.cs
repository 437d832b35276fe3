using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// A security recommendation as the Defender for Endpoint API (api/recommendations) returns it.
    /// </summary>
    public class WindowsDefenderAtpRecommendationJson
    {
        [JsonProperty("id")] public string Id { get; set; }
        [JsonProperty("productName")] public string ProductName { get; set; }
        [JsonProperty("recommendationName")] public string RecommendationName { get; set; }
        [JsonProperty("weaknesses")] public long Weaknesses { get; set; }
        [JsonProperty("vendor")] public string Vendor { get; set; }
        [JsonProperty("recommendedVersion")] public string RecommendedVersion { get; set; }
        [JsonProperty("recommendedProgram")] public string RecommendedProgram { get; set; }
        [JsonProperty("recommendedVendor")] public string RecommendedVendor { get; set; }
        [JsonProperty("recommendationCategory")] public string RecommendationCategory { get; set; }
        [JsonProperty("subCategory")] public string SubCategory { get; set; }
        [JsonProperty("severityScore")] public double SeverityScore { get; set; }
        [JsonProperty("publicExploit")] public bool PublicExploit { get; set; }
        [JsonProperty("activeAlert")] public bool ActiveAlert { get; set; }
        [JsonProperty("associatedThreats")] public string[] AssociatedThreats { get; set; }
        [JsonProperty("remediationType")] public string RemediationType { get; set; }
        [JsonProperty("status")] public string Status { get; set; }
        [JsonProperty("configScoreImpact")] public double ConfigScoreImpact { get; set; }
        [JsonProperty("exposureImpact")] public double ExposureImpact { get; set; }
        [JsonProperty("totalMachineCount")] public long TotalMachineCount { get; set; }
        [JsonProperty("exposedMachinesCount")] public long ExposedMachinesCount { get; set; }
        [JsonProperty("nonProductivityImpactedAssets")] public long NonProductivityImpactedAssets { get; set; }
        [JsonProperty("relatedComponent")] public string RelatedComponent { get; set; }
    }
}
