using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.CustomerSnapshotReport
{
    /// <summary>
    /// The Secure Score controls (Graph security/secureScoreControlProfiles).
    /// </summary>
    public class CustomerSnapshotReportControlProfiles : RestApiErrorModel
    {
        [JsonProperty("value")]
        public CustomerSnapshotReportControlProfile[] Value { get; set; }
    }

    /// <summary>
    /// One control; MaxScore is the most the control can add to the Secure Score.
    /// </summary>
    public class CustomerSnapshotReportControlProfile : RestApiErrorModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("controlCategory")]
        public string ControlCategory { get; set; }
        [JsonProperty("maxScore")]
        public double MaxScore { get; set; }
    }
}
