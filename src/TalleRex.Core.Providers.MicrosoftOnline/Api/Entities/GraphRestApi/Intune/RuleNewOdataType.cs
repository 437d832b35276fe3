/*
 * OData type tag for a rule; its single member serializes as the PowerShell script rule type
 * string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RuleNewOdataType
    {
        [EnumMember(Value = "#microsoft.graph.win32LobAppPowerShellScriptRule")]
        PowerShellScriptRule
    }
}
