/*
 * Wraps the "value" array of resource groups. No paging link is mapped.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ResourceGroupListResult
{
    [JsonProperty("value")] public ResourceGroup[] ResourceGroups { get; set; }
}
