using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Properties of one watchlist item as returned by the service; none of them is required in the
/// response.
/// </summary>
public class AzureSentinelWatchlistItemProperties
{
    /// <summary>
    ///     Gets or sets the type of watchlist item.
    ///     Required: false
    /// </summary>
    [JsonProperty("watchlistItemType")]
    public string? WatchlistItemType { get; set; }

    /// <summary>
    ///     Gets or sets the id of the watchlist item, GUID.
    ///     Required: false
    /// </summary>
    [JsonProperty("watchlistItemId")]
    public string? WatchlistItemId { get; set; }

    /// <summary>
    ///     Gets or sets the tenant id the watchlist item was created on.
    ///     Required: false
    /// </summary>
    [JsonProperty("tenantId")]
    public string? TenantId { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the watchlist item is deleted or not.
    ///     Required: false
    /// </summary>
    [JsonProperty("isDeleted")]
    public bool IsDeleted { get; set; }

    /// <summary>
    ///     Gets or sets the time the watchlist item was created. Read-only field.
    ///     Required: false
    ///     Format: date-time
    /// </summary>
    [JsonProperty("created")]
    public string? Created { get; set; }

    /// <summary>
    ///     Gets or sets the time the watchlist item was last updated.
    ///     Required: false
    ///     Format: date-time
    /// </summary>
    [JsonProperty("updated")]
    public string? Updated { get; set; }

    /// <summary>
    ///     Gets or sets the user/app principal who created the watchlist item. Read-only field.
    ///     Required: false
    /// </summary>
    [JsonProperty("createdBy")]
    public AzureSentinelWatchlistItemAtedBy? CreatedBy { get; set; }

    /// <summary>
    ///     Gets or sets the user/app principal who updated the watchlist item.
    ///     Required: false
    /// </summary>
    [JsonProperty("updatedBy")]
    public AzureSentinelWatchlistItemAtedBy? UpdatedBy { get; set; }

    /// <summary>
    ///     Gets or sets key-value pairs of all the properties in the watchlist item. Any property from the source file can be
    ///     searched using _GetWatchlistItem('searchKey').
    ///     Required: false
    ///     Additional Properties
    ///     - Type: string
    /// </summary>
    [JsonProperty("itemsKeyValue")]
    public Dictionary<string, string>? ItemsKeyValue { get; set; }
}
