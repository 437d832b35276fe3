namespace TalleRex.Core.WebPortal.Dto.Ecommerce.TaxJar;

/// <summary>
/// One line of an order that TaxJar prices: the product's tax code, how many, and the unit price.
/// </summary>
public class TaxJarLineItemUi
{
    public string Id { get; set; }
    public int Quantity { get; set; }
    public string ProductTaxCode { get; set; }
    public decimal UnitPrice { get; set; }
    public string Description { get; set; }
}
