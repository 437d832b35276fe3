using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Principal recorded as the creator or last updater of a watchlist item.
/// </summary>
public class AzureSentinelWatchlistItemAtedBy
{
    /// <summary>
    ///     Gets or sets the ID of the user.
    ///     Required: false
    /// </summary>
    [JsonProperty("objectId")]
    public string? ObjectId { get; set; }

    /// <summary>
    ///     Gets or sets the email/upn of the user.
    ///     Required: false
    /// </summary>
    [JsonProperty("email")]
    public string? Email { get; set; }

    /// <summary>
    ///     Gets or sets the name of the user.
    ///     Required: false
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }
}
