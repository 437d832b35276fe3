/*
 * Edit form for a product keyed by PlanId, with separate tax categories for the product and its
 * setup and a list of prices.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductEditModel
{
    public int PlanId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ProductInfo { get; set; }
    public bool Popular { get; set; }
    public int ImageId { get; set; }
    /// <summary>
    /// Null here keeps an unset cost distinct from zero.
    /// </summary>
    public decimal? Cost { get; set; }
    public decimal? SetupFee { get; set; }
    public decimal? DomainTransferFee { get; set; }
    public int? CategoryId { get; set; }
    public string TaxCategory { get; set; }
    public string TaxCategorySetup { get; set; }
    public List<ProductPriceEditModel> Prices { get; set; }
    public string ConnectWiseProductId { get; set; }
    public bool HideInMarketplace { get; set; }
}
