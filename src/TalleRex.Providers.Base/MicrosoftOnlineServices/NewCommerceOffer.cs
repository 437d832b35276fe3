namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// One row of Partner Center's New Commerce offer matrix; the properties are the matrix's
/// columns except ProductCatalogItemId, OfferId, IsTrial and Prices, which are filled in after
/// the file is read.
/// </summary>
public class NewCommerceOffer
{
    public string ProductTitle { get; set; }
    public string ProductId { get; set; }
    public string SkuId { get; set; }
    public string SkuTitle { get; set; }
    public string TermDuration { get; set; }
    public string BillingPlan { get; set; }
    public string ProductCatalogItemId { get; set; }
    public string OfferId { get; set; }
    public bool IsTrial { get; set; }
    public List<NewCommercePrice> Prices { get; set; } = new List<NewCommercePrice>();
}
