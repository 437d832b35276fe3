/*
 * Targets one group, given by GroupId. OdataType is pinned to Group, and its empty setter ignores
 * incoming values.
 */
using TalleRex.Providers.Base.Intune.Assignments;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class GroupAssignmentTarget: AssignmentTarget
    {
        public override AssignmentTargetType OdataType { get => AssignmentTargetType.Group; set { } }

        [JsonProperty("groupId")]
        public string GroupId { get; set; }

    }
}
