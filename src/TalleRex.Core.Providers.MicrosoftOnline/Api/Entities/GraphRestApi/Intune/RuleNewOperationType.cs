/*
 * Value type a rule compares, serialized as notConfigured, integer, string or boolean. JSON
 * carries the EnumMember strings, not the member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RuleNewOperationType
    {
        [EnumMember(Value = "notConfigured")]
        NotConfigured,
        [EnumMember(Value = "integer")]
        Integer,
        [EnumMember(Value = "string")]
        String,
        [EnumMember(Value = "boolean")]
        Boolean
    }
}
