/*
 * App assignment intents, written to and read from JSON as the lowercase strings in each
 * EnumMember through StringEnumConverter. Renaming a member therefore leaves the wire value
 * unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AppAssignmentIntent
    {
        [EnumMember(Value = "available")]
        Available,
        [EnumMember(Value = "required")]
        Required,
        [EnumMember(Value = "uninstall")]
        Uninstall
    }
}
