using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.CustomerSnapshotReport
{
    /// <summary>
    /// The tenant's daily Secure Scores (Graph security/secureScores), newest first.
    /// </summary>
    public class CustomerSnapshotReportSecureScores : RestApiErrorModel
    {
        [JsonProperty("value")]
        public CustomerSnapshotReportSecureScore[] SecureScores { get; set; }
    }

    public class CustomerSnapshotReportSecureScore
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("createdDateTime")]
        public DateTime CreatedDateTime { get; set; }
        [JsonProperty("currentScore")]
        public double CurrentScore { get; set; }
        [JsonProperty("maxScore")]
        public double MaxScore { get; set; }
        [JsonProperty("averageComparativeScores")]
        public AverageComparativeScore[] AverageComparativeScores { get; set; }
        [JsonProperty("controlScores")]
        public ControlScore[] ControlScores { get; set; }
    }

    /// <summary>
    /// The average score of comparable tenants; Basis names the group ("AllTenants",
    /// "TotalSeats", "IndustryTypes").
    /// </summary>
    public class AverageComparativeScore
    {
        [JsonProperty("basis")]
        public string Basis { get; set; }
        [JsonProperty("averageScore")]
        public double AverageScore { get; set; }
        [JsonProperty("identityScore")]
        public double IdentityScore { get; set; }
    }

    /// <summary>
    /// The tenant's score on one control; Score is null when the control is not scored.
    /// </summary>
    public class ControlScore
    {
        [JsonProperty("controlCategory")]
        public string ControlCategory { get; set; }
        [JsonProperty("controlName")]
        public string ControlName { get; set; }
        [JsonProperty("score")]
        public double? Score { get; set; }
    }
}
