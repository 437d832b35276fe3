/*
 * An id and name pair for choosing a product category.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductCategoryDropDownModel
{
    public int Id { get; set; }
    public string Name { get; set; }
}
