/*
 * Base class for Intune assignment targets. On deserialization, the JsonSubtypes converter reads
 * "@odata.type" and builds the subclass registered for that string. Those are all devices, all
 * licensed users or a group target. The filter id and filter type are shared by all targets and
 * are omitted when null.
 */
using JsonSubTypes;
using TalleRex.Providers.Base.Intune.Assignments;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(JsonSubtypes), "@odata.type")]
    [JsonSubtypes.KnownSubType(typeof(AllDevicesAssignmentTarget), "#microsoft.graph.allDevicesAssignmentTarget")]
    [JsonSubtypes.KnownSubType(typeof(AllLicensedUsersAssignmentTarget), "#microsoft.graph.allLicensedUsersAssignmentTarget")]
    [JsonSubtypes.KnownSubType(typeof(GroupAssignmentTarget), "#microsoft.graph.groupAssignmentTarget")]

    public class AssignmentTarget
    {
        [JsonProperty("@odata.type")]
        public virtual AssignmentTargetType OdataType { get; set; }

        [JsonProperty("deviceAndAppManagementAssignmentFilterId", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceAndAppManagementAssignmentFilterId { get; set; }

        [JsonProperty("deviceAndAppManagementAssignmentFilterType", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceAndAppManagementAssignmentFilterType { get; set; }
    }
}
