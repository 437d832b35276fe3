using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Microsoft Sentinel watchlists of a Log Analytics workspace (Microsoft.SecurityInsights/watchlists).
/// </summary>
public class AzureSentinelWatchlists
{
    [JsonProperty("value")] public AzureSentinelWatchlist[]? Value { get; set; }
}

public class AzureSentinelWatchlist
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("type")] public string? Type { get; set; }
    [JsonProperty("etag")] public string? Etag { get; set; }
    [JsonProperty("properties")] public AzureSentinelWatchlistProperties? Properties { get; set; }
}

public class AzureSentinelWatchlistProperties
{
    [JsonProperty("displayName")] public string? DisplayName { get; set; }
    [JsonProperty("watchlistAlias")] public string? WatchlistAlias { get; set; }
    [JsonProperty("uploadStatus")] public string? UploadStatus { get; set; }
}

/// <summary>
/// The target of a watchlist PUT (names go into the path unescaped) and its body.
/// </summary>
public class AzureSentinelWatchlistCreateRequest
{
    public string? ResourceGroupName { get; set; }
    public string? WorkspaceName { get; set; }
    public string? WatchlistName { get; set; }
    public AzureSentinelWatchlistCreateRequestBody? Body { get; set; }
}

public class AzureSentinelWatchlistCreateRequestBody
{
    [JsonProperty("properties")] public AzureSentinelWatchlistCreateRequestBodyProperties? Properties { get; set; }
}

/// <summary>
/// One row of a watchlist: its id and its columns, name to value.
/// </summary>
public class AzureSentinelWatchlistItem
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string? Name { get; set; }
    [JsonProperty("properties")] public AzureSentinelWatchlistItemProperties? Properties { get; set; }
}
