/*
 * Maps an action group's short name, enabled flag and email receivers. A missing "enabled" key
 * deserializes as false.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class ActionGroupProperties
{
    [JsonProperty("groupShortName")] public string ShortName { get; set; }

    [JsonProperty("enabled")] public bool Enabled { get; set; }

    [JsonProperty("emailReceivers")] public EmailReceiver[] EmailReceivers { get; set; }
}
