/*
 * One line of a purchase summary: plan, quantity, price, setup fee and subtotal, plus the next
 * billing date and a term label.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class PurchaseItemModel
{
    public int PlanId { get; set; }
    public DateTime NextBillingAt { get; set; }

    public string Name { get; set; }
    public int ImageId { get; set; }
    public string TermValue { get; set; }
    public decimal CurCh { get; set; }
    public int Quantity { get; set; }
    public decimal Price { get; set; }
    public decimal SetupFee { get; set; }
    public decimal Subtotal { get; set; }
}
