using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of identityProtection/riskyUsers. Levels, states and details are Graph's
    /// camelCase values; dates are ISO 8601 text.
    /// </summary>
    public class GraphRiskyUsers : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphRiskyUsersItem[] Items { get; set; }
        /// <summary>The page's items under Graph's name for them (the same array as Items).</summary>
        [JsonIgnore]
        public GraphRiskyUsersItem[] Value => Items;
    }

    public class GraphRiskyUsersItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }
        [JsonProperty("isProcessing")]
        public bool IsProcessing { get; set; }
        [JsonProperty("riskLastUpdatedDateTime")]
        public string RiskLastUpdatedDateTime { get; set; }
        [JsonProperty("riskLevel")]
        public string RiskLevel { get; set; }
        [JsonProperty("riskState")]
        public string RiskState { get; set; }
        [JsonProperty("riskDetail")]
        public string RiskDetail { get; set; }
        [JsonProperty("userDisplayName")]
        public string UserDisplayName { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
        /// <summary>Riskyusers items do not carry it (it is the user's own property): null unless the response holds it.</summary>
        [JsonProperty("accountEnabled")]
        public bool? AccountEnabled { get; set; }
        [JsonIgnore]
        public string DisplayName => UserDisplayName;
    }
}
