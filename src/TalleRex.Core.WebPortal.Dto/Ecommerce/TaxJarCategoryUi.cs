/*
 * A tax category name paired with its product tax code.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class TaxJarCategoryUi
{
    public string Name { get; set; }
    public string ProductTaxCode { get; set; }
}
