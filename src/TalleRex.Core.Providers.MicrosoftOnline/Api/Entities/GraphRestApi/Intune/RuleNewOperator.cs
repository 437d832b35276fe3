/*
 * Comparison operator for a rule. Only notConfigured and equal are defined, each serialized as its
 * EnumMember string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RuleNewOperator
    {
        [EnumMember(Value = "notConfigured")]
        NotConfigured,
        [EnumMember(Value = "equal")]
        Equal
    }
}
