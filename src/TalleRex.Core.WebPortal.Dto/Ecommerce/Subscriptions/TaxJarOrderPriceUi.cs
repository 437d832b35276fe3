/*
 * Order pricing with line items from the TaxJar types: amount, tax amount, tax rate and total.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce.TaxJar;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class TaxJarOrderPriceUi
{
    public decimal Amount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal TaxRate { get; set; }
    public TaxJarLineItemUi[] OrderItems { get; set; }
    public decimal TotalAmount { get; set; }
}
