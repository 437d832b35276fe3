using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// Security alerts in the shape of the legacy Graph security/alerts API, which the provider
    /// still reads; GraphSecurityAlertsV2Mapper fills it from alerts_v2. Dates are kept as the
    /// ISO 8601 text Graph returns.
    /// </summary>
    public class GraphSecurityAlerts : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphSecurityAlertsItem[] Items { get; set; }
    }

    public class GraphSecurityAlertsItem : RestApiErrorModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("azureTenantId")]
        public string AzureTenantId { get; set; }
        [JsonProperty("azureSubscriptionId")]
        public string AzureSubscriptionId { get; set; }
        [JsonProperty("tags")]
        public string[] Tags { get; set; }
        [JsonProperty("activityGroupName")]
        public string ActivityGroupName { get; set; }
        [JsonProperty("assignedTo")]
        public string AssignedTo { get; set; }
        [JsonProperty("category")]
        public string Category { get; set; }
        [JsonProperty("closedDateTime")]
        public string ClosedDateTime { get; set; }
        [JsonProperty("comments")]
        public string[] Comments { get; set; }
        [JsonProperty("createdDateTime")]
        public string CreatedDateTime { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("eventDateTime")]
        public string EventDateTime { get; set; }
        [JsonProperty("lastModifiedDateTime")]
        public string LastModifiedDateTime { get; set; }
        [JsonProperty("severity")]
        public string Severity { get; set; }
        [JsonProperty("sourceMaterials")]
        public string[] SourceMaterials { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("vendorInformation")]
        public GraphSecurityAlertsItemVendorInformation VendorInformation { get; set; }
        [JsonProperty("userStates")]
        public GraphSecurityAlertsItemUserState[] UserStates { get; set; }
        [JsonProperty("incidentId")]
        public string IncidentId { get; set; }
        [JsonProperty("alertWebUrl")]
        public string AlertWebUrl { get; set; }
        [JsonProperty("incidentWebUrl")]
        public string IncidentWebUrl { get; set; }
        [JsonProperty("serviceSource")]
        public string ServiceSource { get; set; }
        [JsonProperty("classification")]
        public string Classification { get; set; }
        [JsonProperty("determination")]
        public string Determination { get; set; }
    }

    public class GraphSecurityAlertsItemVendorInformation
    {
        [JsonProperty("provider")]
        public string Provider { get; set; }
        [JsonProperty("providerVersion")]
        public string ProviderVersion { get; set; }
        [JsonProperty("subProvider")]
        public string SubProvider { get; set; }
        [JsonProperty("vendor")]
        public string Vendor { get; set; }
    }

    public class GraphSecurityAlertsItemUserState
    {
        [JsonProperty("aadUserId")]
        public string AadUserId { get; set; }
        [JsonProperty("accountName")]
        public string AccountName { get; set; }
        [JsonProperty("domainName")]
        public string DomainName { get; set; }
        [JsonProperty("logonDateTime")]
        public string LogonDateTime { get; set; }
        [JsonProperty("logonId")]
        public string LogonId { get; set; }
        [JsonProperty("logonIp")]
        public string LogonIp { get; set; }
        [JsonProperty("logonLocation")]
        public string LogonLocation { get; set; }
        [JsonProperty("logonType")]
        public string LogonType { get; set; }
        [JsonProperty("onPremisesSecurityIdentifier")]
        public string OnPremisesSecurityIdentifier { get; set; }
        [JsonProperty("riskScore")]
        public string RiskScore { get; set; }
        [JsonProperty("userAccountType")]
        public string UserAccountType { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
    }

    /// <summary>
    /// A status change for an alert, in legacy terms (Status "newAlert", "inProgress",
    /// "resolved"); each comment is added separately.
    /// </summary>
    public class GraphSecurityAlertsUpdateStatusRequest
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("comments")]
        public string[] Comments { get; set; }
        [JsonProperty("classification")]
        public string Classification { get; set; }
        [JsonProperty("determination")]
        public string Determination { get; set; }
        [JsonProperty("vendorInformation")]
        public GraphSecurityAlertsItemVendorInformation VendorInformation { get; set; }
    }
}
