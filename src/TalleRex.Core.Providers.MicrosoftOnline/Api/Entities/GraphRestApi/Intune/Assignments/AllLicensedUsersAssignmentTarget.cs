/*
 * Fixes the assignment target type to AllLicensedUsers. The empty setter discards any value
 * written by the deserializer or by callers.
 */
using TalleRex.Providers.Base.Intune.Assignments;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class AllLicensedUsersAssignmentTarget : AssignmentTarget
    {
        public override AssignmentTargetType OdataType { get => AssignmentTargetType.AllLicensedUsers; set { } }
    }
}
