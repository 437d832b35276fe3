namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// A Microsoft 365 offer with the offers it requires, each of them again with its own
/// prerequisites, shown as a tree. NewCommerceHtmlLabel is the label appended for New Commerce offers.
/// </summary>
public class O365OfferWithPrerequisites
{
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public string TermDuration { get; set; }
    public string BillingPlan { get; set; }
    public O365AgreementTypeUi LicenseAgreementType { get; set; }
    public string? NewCommerceHtmlLabel { get; set; }
    public O365OfferWithPrerequisites[]? PrerequisiteOffers { get; set; }
}
