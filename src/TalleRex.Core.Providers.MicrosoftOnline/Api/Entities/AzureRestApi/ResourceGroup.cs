/*
 * Maps a resource group to just its name and optional location.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class ResourceGroup
{
    [JsonProperty("location")] public string? Location { get; set; }

    [JsonProperty("name")] public string Name { get; set; }
}
