namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A product (hosting plan) of the store, with its prices.
/// </summary>
public class Product
{
    public int PlanId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ProductInfo { get; set; }
    public bool? Popular { get; set; }
    public int? ImageId { get; set; }
    public decimal? Cost { get; set; }
    public decimal? SetupFee { get; set; }
    public decimal? DomainTransferFee { get; set; }
    public int? CategoryId { get; set; }
    public string TaxCategory { get; set; }
    public string TaxCategorySetup { get; set; }
    public List<ProductPrice> Prices { get; set; } = new();
    public string ConnectWiseProductId { get; set; }
    public bool HideInMarketplace { get; set; }
}
