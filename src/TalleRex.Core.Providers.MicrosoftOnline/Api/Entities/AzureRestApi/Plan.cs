using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

/// <summary>
/// Marketplace plan of a resource.
/// </summary>
public class Plan
{
    /// <summary>
    ///     Gets or sets the plan ID.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    ///     Gets or sets the offer ID.
    /// </summary>
    [JsonProperty("product")]
    public string? Product { get; set; }

    /// <summary>
    ///     Gets or sets the promotion code.
    /// </summary>
    [JsonProperty("promotionCode")]
    public string? PromotionCode { get; set; }

    /// <summary>
    ///     Gets or sets the publisher ID.
    /// </summary>
    [JsonProperty("publisher")]
    public string? Publisher { get; set; }

    /// <summary>
    ///     Gets or sets the plan's version.
    /// </summary>
    [JsonProperty("version")]
    public string Version { get; set; }
}
