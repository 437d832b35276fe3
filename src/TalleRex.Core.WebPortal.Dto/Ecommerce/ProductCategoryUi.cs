/*
 * Editable product category owned by a user; validation requires Name, and ParentId links it under
 * another category.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductCategoryUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int ImageId { get; set; }

    [LocRequired]
    public string Name { get; set; }
    public string Description { get; set; }
    public int? ParentId { get; set; } // null - is not subcategory
}
