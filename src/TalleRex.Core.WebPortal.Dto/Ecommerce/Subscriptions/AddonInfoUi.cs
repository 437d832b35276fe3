/*
 * An addon offered for sale with its prices, category and sort index, plus flags for enabled and
 * in-cart state and the selected price id.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class AddonInfoUi
{
    public int PlanId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ProductInfo { get; set; }
    public int ImageId { get; set; }
    public bool Popular { get; set; }
    public int CategoryId { get; set; }
    public ProductPriceEditModel[] Prices { get; set; }
    public bool Enabled { get; set; }
    public bool IsInCart { get; set; }
    public int SelectedPriceId { get; set; }
    public int SortIndex { get; set; }
}
