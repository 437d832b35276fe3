namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// The list and ERP price of a Microsoft 365 offer in one currency; Id numbers the prices of the
/// offer being edited.
/// </summary>
public class O365OfferPriceUi
{
    public int Id { get; set; }
    public string OfferId { get; set; }
    public string Currency { get; set; }
    public double ListPrice { get; set; }
    public double ErpPrice { get; set; }
}
