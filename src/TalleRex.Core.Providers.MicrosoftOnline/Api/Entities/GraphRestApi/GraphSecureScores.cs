using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of security/secureScores: the tenant's score per day, newest first.
    /// </summary>
    public class GraphSecureScores : RestApiErrorModel
    {
        [JsonProperty("value")]
        public GraphSecureScoresItem[]? Items { get; set; }
    }

    public class GraphSecureScoresItem
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("activeUserCount")]
        public int? ActiveUserCount { get; set; }
        [JsonProperty("licensedUserCount")]
        public int? LicensedUserCount { get; set; }
        [JsonProperty("currentScore")]
        public double? CurrentScore { get; set; }
        [JsonProperty("maxScore")]
        public double? MaxScore { get; set; }
        [JsonProperty("createdDateTime")]
        public DateTimeOffset? CreatedDateTime { get; set; }
        [JsonProperty("averageComparativeScores")]
        public GraphAverageComparativeScore[]? AverageComparativeScores { get; set; }
        [JsonProperty("controlScores")]
        public GraphControlScore[]? ControlScores { get; set; }
    }

    /// <summary>
    /// The average score of tenants of one basis (e.g. "AllTenants", "TotalSeats"), in total and for identity.
    /// </summary>
    public class GraphAverageComparativeScore
    {
        [JsonProperty("basis")]
        public string? Basis { get; set; }
        [JsonProperty("averageScore")]
        public double? AverageScore { get; set; }
        [JsonProperty("identityScore")]
        public double? IdentityScore { get; set; }
    }

    public class GraphControlScore
    {
        [JsonProperty("controlCategory")]
        public string? ControlCategory { get; set; }
        [JsonProperty("controlName")]
        public string? ControlName { get; set; }
        [JsonProperty("score")]
        public double? Score { get; set; }
    }
}
