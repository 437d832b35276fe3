using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Request body properties for creating a security watchlist; each property is sent under its JSON
/// name.
/// </summary>
public class AzureSentinelWatchlistCreateRequestBodyProperties
{
    /// <summary>
    ///     Gets or sets the name of the watchlist. Watchlist will be searchable by their name using '_GetWatchlist('watchlist
    ///     name')'.
    ///     Required: true
    ///     Immutable: true
    ///     Min Length: 1
    /// </summary>
    [JsonProperty("displayName")]
    public string? DisplayName { get; set; }

    /// <summary>
    ///     Gets or sets the source the watchlist was loaded from.
    ///     Required: true
    ///     Immutable: true
    ///     Min Length: 1
    /// </summary>
    [JsonProperty("source")]
    public string? Source { get; set; }

    /// <summary>
    ///     Gets or sets the provider of the watchlist.
    ///     Min Length: 1
    /// </summary>
    [JsonProperty("provider")]
    public string? Provider { get; set; }

    /// <summary>
    ///     Gets or sets a description of the watchlist.
    /// </summary>
    [JsonProperty("description")]
    public string? Description { get; set; }

    /// <summary>
    ///     Gets or sets the number of lines in the beginning of the file to skip when reading the watchlist file.
    ///     Format: int32
    /// </summary>
    [JsonProperty("numberOfLinesToSkip")]
    public int NumberOfLinesToSkip { get; set; }

    /// <summary>
    ///     Gets or sets the raw content that represents the watchlist items.
    ///     Required: true
    /// </summary>
    [JsonProperty("rawContent")]
    public string? RawContent { get; set; }

    /// <summary>
    ///     Gets or sets the search key of the watchlist items.
    ///     Required: true
    /// </summary>
    [JsonProperty("itemsSearchKey")]
    public string? ItemsSearchKey { get; set; }

    /// <summary>
    /// Content type of RawContent, sent as "contentType".
    /// </summary>
    [JsonProperty("contentType")]
    public string? ContentType { get; set; }
}
