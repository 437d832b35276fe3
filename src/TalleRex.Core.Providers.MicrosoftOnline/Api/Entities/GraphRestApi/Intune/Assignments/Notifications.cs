/*
 * Notification setting for an assignment; its single member serializes as showAll.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Notifications
    {
        [EnumMember(Value = "showAll")]
        ShowAll
    }
}
