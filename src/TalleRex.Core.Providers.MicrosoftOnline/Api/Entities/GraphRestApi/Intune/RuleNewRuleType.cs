/*
 * Whether a rule serves for detection or as a requirement, serialized through StringEnumConverter
 * as detection or requirement.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RuleNewRuleType
    {
        [EnumMember(Value = "detection")]
        Detection,
        [EnumMember(Value = "requirement")]
        Requirement
    }
}
