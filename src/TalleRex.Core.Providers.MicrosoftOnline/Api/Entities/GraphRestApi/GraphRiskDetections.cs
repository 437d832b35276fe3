using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of identityProtection/riskDetections.
    /// </summary>
    public class GraphRiskDetections : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphRiskDetectionsItem[] Items { get; set; }
    }

    public class GraphRiskDetectionsItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("requestId")]
        public string RequestId { get; set; }
        [JsonProperty("correlationId")]
        public string CorrelationId { get; set; }
        [JsonProperty("riskEventType")]
        public string RiskEventType { get; set; }
        [JsonProperty("riskState")]
        public string RiskState { get; set; }
        [JsonProperty("riskLevel")]
        public string RiskLevel { get; set; }
        [JsonProperty("riskDetail")]
        public string RiskDetail { get; set; }
        [JsonProperty("source")]
        public string Source { get; set; }
        [JsonProperty("detectionTimingType")]
        public string DetectionTimingType { get; set; }
        [JsonProperty("activity")]
        public string Activity { get; set; }
        [JsonProperty("tokenIssuerType")]
        public string TokenIssuerType { get; set; }
        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }
        [JsonProperty("activityDateTime")]
        public string ActivityDateTime { get; set; }
        [JsonProperty("detectedDateTime")]
        public string DetectedDateTime { get; set; }
        [JsonProperty("lastUpdatedDateTime")]
        public string LastUpdatedDateTime { get; set; }
        [JsonProperty("userId")]
        public string UserId { get; set; }
        [JsonProperty("userDisplayName")]
        public string UserDisplayName { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
        [JsonProperty("additionalInfo")]
        public string AdditionalInfo { get; set; }
        [JsonProperty("location")]
        public GraphRiskLocation Location { get; set; }
    }

    public class GraphRiskLocation
    {
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("countryOrRegion")]
        public string CountryOrRegion { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
    }
}
