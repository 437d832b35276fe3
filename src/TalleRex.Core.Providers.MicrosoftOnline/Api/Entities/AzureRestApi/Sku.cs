/*
 * Maps a SKU's family, model and name as optional strings taken straight from the JSON.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class Sku
{
    [JsonProperty("family")] public string? Family { get; set; }

    [JsonProperty("model")] public string? Model { get; set; }

    [JsonProperty("name")] public string? Name { get; set; }
}
