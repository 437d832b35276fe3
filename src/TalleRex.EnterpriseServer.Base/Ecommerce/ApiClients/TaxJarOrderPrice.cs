namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The price of an order with its taxes, as TaxJar computes it: the amount, the tax amount and
/// rate, the order's line items and the total.
/// </summary>
public class TaxJarOrderPrice
{
    public decimal Amount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal TaxRate { get; set; }
    public TaxJarLineItem[] OrderItems { get; set; }
    public decimal TotalAmount { get; set; }
}
