using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

/// <summary>
/// An e-mail receiver of an action group: a name unique in the group and the address.
/// </summary>
public class EmailReceiver
{
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("emailAddress")] public string? EmailAddress { get; set; }
    [JsonProperty("status")] public ReceiverStatus Status { get; set; }
}
