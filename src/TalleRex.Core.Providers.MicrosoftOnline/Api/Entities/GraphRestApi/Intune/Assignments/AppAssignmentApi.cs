/*
 * Models one Intune app assignment, made of an intent and a polymorphic target. The id, source and
 * sourceId fields are omitted when null, so a new assignment can be posted without them.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class AppAssignmentApi
    {
        [Newtonsoft.Json.JsonProperty("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("intent")]
        public AppAssignmentIntent Intent { get; set; }

        [Newtonsoft.Json.JsonProperty("source", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Source { get; set; }

        [Newtonsoft.Json.JsonProperty("sourceId", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SourceId { get; set; }

        [Newtonsoft.Json.JsonProperty("target")]
        public AssignmentTarget Target { get; set; }
    }
}
