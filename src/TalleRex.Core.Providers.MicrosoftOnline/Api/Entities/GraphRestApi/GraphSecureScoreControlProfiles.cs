using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// security/secureScoreControlProfiles: the controls of the secure score and the most each can add.
    /// </summary>
    public class GraphSecureScoreControlProfiles
    {
        [JsonProperty("value")]
        public GraphSecureScoreControlProfile[]? Items { get; set; }
    }

    public class GraphSecureScoreControlProfile
    {
        /// <summary>
        /// The control name, as the controlName of a secure score's control scores.
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("title")]
        public string? Title { get; set; }
        [JsonProperty("controlCategory")]
        public string? ControlCategory { get; set; }
        [JsonProperty("maxScore")]
        public double? MaxScore { get; set; }
    }
}
