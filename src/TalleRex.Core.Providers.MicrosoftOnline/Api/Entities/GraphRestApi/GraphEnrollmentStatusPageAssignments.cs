using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of the assignments of an Enrollment Status Page.
    /// </summary>
    public class GraphEnrollmentStatusPageAssignments : RestApiErrorModel
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
        [JsonProperty("value")]
        public GraphEnrollmentStatusPageAssignmentItem[] Items { get; set; }
    }

    public class GraphEnrollmentStatusPageAssignmentItem
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("source")]
        public string Source { get; set; }
        [JsonProperty("sourceId")]
        public string SourceId { get; set; }
        [JsonProperty("target")]
        public GraphEnrollmentStatusPageAssignmentItemTarget Target { get; set; }
    }

    public class GraphEnrollmentStatusPageAssignmentItemTarget
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty("groupId")]
        public string GroupId { get; set; }
    }
}
