using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2
{
    /// <summary>
    /// The state of a Graph partner billing export operation. Status is notStarted / running /
    /// succeeded / failed; when it succeeded, ResourceLocation lists the exported files. RetryAfter is
    /// the wait the service asked for (its Retry-After header), null when it gave none.
    /// </summary>
    public class OperationResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("createdDateTime")]
        public DateTimeOffset? CreatedDateTime { get; set; }

        [JsonProperty("lastActionDateTime")]
        public DateTimeOffset? LastActionDateTime { get; set; }

        [JsonProperty("resourceLocation")]
        public Manifest ResourceLocation { get; set; }

        [JsonProperty("error")]
        public OperationError Error { get; set; }

        [JsonIgnore]
        public TimeSpan? RetryAfter { get; set; }

        public class OperationError
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("message")]
            public string Message { get; set; }
        }
    }
}
