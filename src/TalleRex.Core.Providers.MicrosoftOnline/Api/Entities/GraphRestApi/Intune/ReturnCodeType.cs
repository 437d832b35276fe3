/*
 * Meanings an Intune return code can carry, from success through soft or hard reboot to retry and
 * failure. Each one is serialized as the camel-case string in its EnumMember.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ReturnCodeType
    {
        [EnumMember(Value = "success")]
        Success,
        [EnumMember(Value = "softReboot")]
        SoftReboot,
        [EnumMember(Value = "hardReboot")]
        HardReboot,
        [EnumMember(Value = "retry")]
        Retry,
        [EnumMember(Value = "failed")]
        Failed
    }
}
