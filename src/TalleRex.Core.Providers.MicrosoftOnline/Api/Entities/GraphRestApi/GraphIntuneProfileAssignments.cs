using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// Body of an Intune profile's "assign" action: the whole list of group assignments, so an
    /// empty list removes them all.
    /// </summary>
    public class GraphIntuneProfileAssignments
    {
        [JsonProperty("assignments")]
        public List<GraphIntuneProfileAssignment>? Assignments { get; set; }
    }

    public class GraphIntuneProfileAssignment
    {
        [JsonProperty("target")]
        public GraphIntuneProfileAssignmentTarget? Target { get; set; }
    }

    /// <summary>
    /// A group target; its @odata.type is fixed.
    /// </summary>
    public class GraphIntuneProfileAssignmentTarget
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.groupAssignmentTarget";
        [JsonProperty("groupId")]
        public string? GroupId { get; set; }
    }
}
