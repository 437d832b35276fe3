/*
 * Payment breakdown for a purchase: value, tax and total for the recurring and one-time parts,
 * plus two tax rates and an overall tax amount.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class PurchasePaymentInfoModel
{
    public decimal RecurringPaymentValue { get; set; }
    public decimal RecurringPaymentTax { get; set; }
    public decimal RecurringPaymentTotal { get; set; }
    public decimal OneTimePaymentValue { get; set; }
    public decimal OneTimePaymentTax { get; set; }
    public decimal OneTimePaymentTotal { get; set; }
    public decimal SurchargeTaxRate { get; set; }
    public decimal NewPriceTaxRate { get; set; }
    public decimal TaxAmount { get; set; }
}
