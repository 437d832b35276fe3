/*
 * An offline payment on a subscription split across invoices, with attachments and a check number;
 * TransactionType starts at Check and OfflineMode starts false.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class SubscriptionOfflinePaymentModel
{
    public int UserId { get; set; }
    public int SubscriptionId { get; set; }
    public int PaymentProfileId { get; set; }
    public decimal Amount { get; set; }
    public InvoicePaymentUi[] InvoiceAmount { get; set; }
    public string Comment { get; set; }
    public int[] AttachmentIds { get; set; }
    public string CheckNumber { get; set; }

    public TransactionTypeUi? TransactionType { get; set; } = TransactionTypeUi.Check;
    public bool OfflineMode { get; set; }
}
