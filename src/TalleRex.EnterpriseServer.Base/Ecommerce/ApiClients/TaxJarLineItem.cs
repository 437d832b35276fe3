namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// One line of an order sent to TaxJar for a tax quote.
/// </summary>
public class TaxJarLineItem
{
    public string Id { get; set; }
    public int Quantity { get; set; }
    public string ProductTaxCode { get; set; }
    public decimal UnitPrice { get; set; }
    public string Description { get; set; }
}
