/*
 * A hosting plan as offered for selection, with its prices, popular flag, and enabled and in-cart
 * states.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class HostingPlanInfoUi
{
    public int PlanId { get; set; }

    public string Name { get; set; }
    public string ProductInfo { get; set; }
    public ProductPriceEditModel[] Prices { get; set; }    
    public bool Popular { get; set; }
    public bool Enabled { get; set; }
    public bool IsInCart { get; set; }
}
