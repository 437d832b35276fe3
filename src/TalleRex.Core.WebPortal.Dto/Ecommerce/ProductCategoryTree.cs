/*
 * A recursive category node; Children holds nested nodes and is null unless assigned.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductCategoryTree
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsExpanded { get; set; }
    public IList<ProductCategoryTree> Children { get; set; }
}
