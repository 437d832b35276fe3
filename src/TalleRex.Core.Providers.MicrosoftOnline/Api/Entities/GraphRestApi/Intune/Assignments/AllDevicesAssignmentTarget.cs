/*
 * Fixes the assignment target type to AllDevices. The empty setter discards any value written
 * during deserialization, so the type cannot change.
 */
using TalleRex.Providers.Base.Intune.Assignments;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    public class AllDevicesAssignmentTarget : AssignmentTarget
    {
        public override AssignmentTargetType OdataType { get => AssignmentTargetType.AllDevices; set { } }
    }
}
