/*
 * Target processor architecture, serialized as none, x86 or x64. JSON reads and writes these
 * lowercase EnumMember values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WindowsArchitecture
    {
        [EnumMember(Value = "none")]
        None,
        [EnumMember(Value = "x86")]
        X86,
        [EnumMember(Value = "x64")]
        X64
    }
}
