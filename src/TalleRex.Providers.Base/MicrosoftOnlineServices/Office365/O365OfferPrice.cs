namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The list and ERP price of a Microsoft 365 offer in one currency (a row of O365OfferPrice).
/// </summary>
public class O365OfferPrice
{
    public int Id { get; set; }
    public string OfferId { get; set; }
    public string Currency { get; set; }
    public double ListPrice { get; set; }
    public double ErpPrice { get; set; }
}
