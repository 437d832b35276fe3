/*
 * One invoice row for a user, optionally tied to a subscription, flagged if Azure, with nullable
 * amount, unpaid amount, taxes and payment totals.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class InvoiceRow
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int? SubscriptionId { get; set; }
    public DateTime CreatedAt { get; set; }
    public bool IsAzure { get; set; }
    public decimal? Amount { get; set; }
    public decimal? UnpaidAmount { get; set; }
    public string Comment { get; set; }
    public decimal? TaxesAmount { get; set; }
    public decimal? Payment { get; set; }
}
