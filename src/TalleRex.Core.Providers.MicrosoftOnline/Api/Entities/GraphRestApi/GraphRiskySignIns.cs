using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of auditLogs/signIns filtered on risk state.
    /// </summary>
    public class GraphRiskySignIns : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphRiskySignInsItem[] Items { get; set; }
        /// <summary>The page's items under Graph's name for them (the same array as Items).</summary>
        [JsonIgnore]
        public GraphRiskySignInsItem[] Value => Items;
    }

    public class GraphRiskySignInsItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("createdDateTime")]
        public string CreatedDateTime { get; set; }
        [JsonProperty("userDisplayName")]
        public string UserDisplayName { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
        [JsonProperty("userId")]
        public string UserId { get; set; }
        [JsonProperty("appId")]
        public string AppId { get; set; }
        [JsonProperty("appDisplayName")]
        public string AppDisplayName { get; set; }
        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }
        [JsonProperty("clientAppUsed")]
        public string ClientAppUsed { get; set; }
        [JsonProperty("correlationId")]
        public string CorrelationId { get; set; }
        [JsonProperty("conditionalAccessStatus")]
        public string ConditionalAccessStatus { get; set; }
        [JsonProperty("isInteractive")]
        public bool IsInteractive { get; set; }
        [JsonProperty("riskDetail")]
        public string RiskDetail { get; set; }
        [JsonProperty("riskLevelAggregated")]
        public string RiskLevelAggregated { get; set; }
        [JsonProperty("riskLevelDuringSignIn")]
        public string RiskLevelDuringSignIn { get; set; }
        [JsonProperty("riskState")]
        public string RiskState { get; set; }
        [JsonProperty("riskEventTypes")]
        public string[] RiskEventTypes { get; set; }
        [JsonProperty("resourceDisplayName")]
        public string ResourceDisplayName { get; set; }
        [JsonProperty("resourceId")]
        public string ResourceId { get; set; }
        [JsonProperty("status")]
        public GraphRiskySignInsStatus Status { get; set; }
        [JsonProperty("deviceDetail")]
        public GraphRiskySignInsDeviceDetail DeviceDetail { get; set; }
        [JsonProperty("location")]
        public GraphRiskLocation Location { get; set; }
        [JsonProperty("appliedConditionalAccessPolicies")]
        public GraphRiskySignInsAppliedConditionalAccessPolicy[] AppliedConditionalAccessPolicies { get; set; }
        /// <summary>Beta only (authenticationDetails); empty on v1.0.</summary>
        [JsonProperty("authenticationDetails")]
        public GraphRiskySignInsAuthDetails[] AuthDetails { get; set; }
    }

    public class GraphRiskySignInsStatus
    {
        [JsonProperty("errorCode")]
        public int? ErrorCode { get; set; }
        [JsonProperty("failureReason")]
        public string FailureReason { get; set; }
        [JsonProperty("additionalDetails")]
        public string AdditionalDetails { get; set; }
    }

    public class GraphRiskySignInsDeviceDetail
    {
        [JsonProperty("browser")]
        public string Browser { get; set; }
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("isCompliant")]
        public bool? IsCompliant { get; set; }
        [JsonProperty("isManaged")]
        public bool? IsManaged { get; set; }
        [JsonProperty("operatingSystem")]
        public string OperatingSystem { get; set; }
        [JsonProperty("trustType")]
        public string TrustType { get; set; }
    }

    public class GraphRiskySignInsAppliedConditionalAccessPolicy
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("result")]
        public string Result { get; set; }
        [JsonProperty("enforcedGrantControls")]
        public string[] EnforcedGrantControls { get; set; }
        [JsonProperty("enforcedSessionControls")]
        public string[] EnforcedSessionControls { get; set; }
    }

    public class GraphRiskySignInsAuthDetails
    {
        [JsonProperty("authenticationMethod")]
        public string AuthenticationMethod { get; set; }
        [JsonProperty("authenticationMethodDetail")]
        public string AuthenticationMethodDetail { get; set; }
        [JsonProperty("authenticationStepDateTime")]
        public string AuthenticationStepDateTime { get; set; }
        [JsonProperty("authenticationStepRequirement")]
        public string AuthenticationStepRequirement { get; set; }
        [JsonProperty("authenticationStepResultDetail")]
        public string AuthenticationStepResultDetail { get; set; }
        [JsonProperty("succeeded")]
        public bool? Succeeded { get; set; }
    }
}
