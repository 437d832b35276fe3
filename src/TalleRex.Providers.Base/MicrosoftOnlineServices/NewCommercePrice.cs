namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// One row of Partner Center's New Commerce price sheet of a market; the properties are the
/// sheet's columns (ErpPrice is the "ERP Price" column). IsTrial is not a column.
/// </summary>
public class NewCommercePrice
{
    public string ProductId { get; set; }
    public string SkuId { get; set; }
    public string TermDuration { get; set; }
    public string BillingPlan { get; set; }
    public string Market { get; set; }
    public string Currency { get; set; }
    public double UnitPrice { get; set; }
    public double ErpPrice { get; set; }
    public bool IsTrial { get; set; }
}
