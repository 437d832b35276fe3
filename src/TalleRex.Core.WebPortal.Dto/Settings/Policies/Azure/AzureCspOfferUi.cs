namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
/// <summary>
/// Offer entry holding its id, display name and link, all nullable.
/// </summary>
public class AzureCspOfferUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the offer identifier.
    /// </summary>
    /// <value>
    /// The offer identifier.
    /// </value>
    public string? OfferId { get; set; }
    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>
    /// The display name.
    /// </value>
    public string? DisplayName { get; set; }
    /// <summary>
    /// Gets or sets the URL.
    /// </summary>
    /// <value>
    /// The URL.
    /// </value>
    public string? OfferUrl { get; set; }
}
