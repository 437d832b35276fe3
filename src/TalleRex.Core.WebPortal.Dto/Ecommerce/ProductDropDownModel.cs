/*
 * A plan id and name pair for choosing a product.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductDropDownModel
{
    public int PlanId { get; set; }
    public string Name { get; set; }
}
