/*
 * Hosting plan products grouped under an optional category, with a count; Items starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class HostingPlanGroupUi
{
    public int? CategoryId { get; set; }
    public string CategoryName { get; set; }
    public int ProductsCount { get; set; }
    public ProductEditModel[] Items { get; set; } = Array.Empty<ProductEditModel>();
}
