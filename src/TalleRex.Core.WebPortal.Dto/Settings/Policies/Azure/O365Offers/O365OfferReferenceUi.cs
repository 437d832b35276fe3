namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// A link between two Office 365 offers: OfferId is an offer that ParentOfferId may be upgraded
/// to (an upgrade or a service level upgrade, depending on the list it comes from).
/// </summary>
public class O365OfferReferenceUi
{
    public string? OfferId { get; set; }
    public string? ParentOfferId { get; set; }
}
