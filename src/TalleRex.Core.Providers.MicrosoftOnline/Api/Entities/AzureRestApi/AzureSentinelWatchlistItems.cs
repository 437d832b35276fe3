/*
 * Holds a list response whose "value" array carries watchlist items.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class AzureSentinelWatchlistItems
{
    [JsonProperty("value")] public AzureSentinelWatchlistItem[]? Value { get; set; }
}
