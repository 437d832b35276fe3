namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// An Azure offer of the CSP price list.
/// </summary>
public class AzureOffer
{
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public string OfferUrl { get; set; }
}
