/*
 * Holds one page of action groups from the "value" array together with the "nextLink" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class ActionGroupListResult
{
    [JsonProperty("nextLink")] public string NextLink { get; set; }

    [JsonProperty("value")] public ActionGroup[] ActionGroups { get; set; }
}
