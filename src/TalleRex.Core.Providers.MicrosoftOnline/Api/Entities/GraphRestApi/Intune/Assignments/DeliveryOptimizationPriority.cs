/*
 * Delivery optimization priority for an assignment, serialized through StringEnumConverter as
 * notConfigured or foreground.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeliveryOptimizationPriority
    {
        [EnumMember(Value = "notConfigured")]
        NotConfigured,
        [EnumMember(Value = "foreground")]
        Foreground
    }
}
