using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of Graph security/alerts_v2.
    /// </summary>
    public class GraphSecurityAlertsV2 : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphSecurityAlertV2Item[] Items { get; set; }
    }

    public class GraphSecurityAlertV2Item : RestApiErrorModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("tenantId")]
        public string TenantId { get; set; }
        [JsonProperty("systemTags")]
        public string[] SystemTags { get; set; }
        [JsonProperty("actorDisplayName")]
        public string ActorDisplayName { get; set; }
        [JsonProperty("assignedTo")]
        public string AssignedTo { get; set; }
        [JsonProperty("category")]
        public string Category { get; set; }
        /// <summary>Not an alerts_v2 field on every alert; used when Category is empty.</summary>
        [JsonProperty("categories")]
        public string[] Categories { get; set; }
        [JsonProperty("resolvedDateTime")]
        public string ResolvedDateTime { get; set; }
        [JsonProperty("comments")]
        public GraphSecurityAlertV2Comment[] Comments { get; set; }
        [JsonProperty("createdDateTime")]
        public string CreatedDateTime { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("firstActivityDateTime")]
        public string FirstActivityDateTime { get; set; }
        [JsonProperty("lastUpdateDateTime")]
        public string LastUpdateDateTime { get; set; }
        [JsonProperty("severity")]
        public string Severity { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("productName")]
        public string ProductName { get; set; }
        [JsonProperty("serviceSource")]
        public string ServiceSource { get; set; }
        [JsonProperty("detectionSource")]
        public string DetectionSource { get; set; }
        [JsonProperty("evidence")]
        public GraphSecurityAlertV2Evidence[] Evidence { get; set; }
        [JsonProperty("incidentId")]
        public string IncidentId { get; set; }
        [JsonProperty("alertWebUrl")]
        public string AlertWebUrl { get; set; }
        [JsonProperty("incidentWebUrl")]
        public string IncidentWebUrl { get; set; }
        [JsonProperty("classification")]
        public string Classification { get; set; }
        [JsonProperty("determination")]
        public string Determination { get; set; }
    }

    public class GraphSecurityAlertV2Comment
    {
        [JsonProperty("comment")]
        public string Comment { get; set; }
    }

    /// <summary>
    /// One piece of alert evidence; only user evidence (with UserAccount) is read.
    /// </summary>
    public class GraphSecurityAlertV2Evidence
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("userAccount")]
        public GraphSecurityAlertV2UserAccount UserAccount { get; set; }
    }

    public class GraphSecurityAlertV2UserAccount
    {
        [JsonProperty("azureAdUserId")]
        public string AzureAdUserId { get; set; }
        [JsonProperty("accountName")]
        public string AccountName { get; set; }
        [JsonProperty("domainName")]
        public string DomainName { get; set; }
        [JsonProperty("userSid")]
        public string UserSid { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
    }

    public class GraphSecurityAlertV2UpdateRequest
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("classification")]
        public string Classification { get; set; }
        [JsonProperty("determination")]
        public string Determination { get; set; }
    }

    public class GraphSecurityAlertV2CommentRequest
    {
        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
