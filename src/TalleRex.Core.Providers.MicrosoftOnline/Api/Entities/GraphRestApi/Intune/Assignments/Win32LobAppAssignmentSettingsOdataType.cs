/*
 * OData type tag for assignment settings. The only member, Sin32LobAppAssignmentSettings,
 * serializes as the win32LobAppAssignmentSettings OData type string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Win32LobAppAssignmentSettingsOdataType
    {
        [EnumMember(Value = "#microsoft.graph.win32LobAppAssignmentSettings")]
        Sin32LobAppAssignmentSettings
    }
}
