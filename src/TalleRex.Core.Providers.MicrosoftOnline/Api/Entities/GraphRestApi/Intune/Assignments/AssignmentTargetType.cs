/*
 * Graph assignment target kinds: all devices, all licensed users, or one group.
 * StringEnumConverter writes and reads each one as the OData type string given in its EnumMember,
 * not as the member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AssignmentTargetType
    {
        [EnumMember(Value = "#microsoft.graph.allDevicesAssignmentTarget")]
        AllDevices,
        [EnumMember(Value = "#microsoft.graph.allLicensedUsersAssignmentTarget")]
        AllLicensedUsers,
        [EnumMember(Value = "#microsoft.graph.groupAssignmentTarget")]
        Group
    }
}
