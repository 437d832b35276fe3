namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// The part of a payment that goes to one invoice of the user.
/// </summary>
public class InvoicePaymentUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int InvoiceId { get; set; }
    public int TransactionId { get; set; }
    public decimal Amount { get; set; }
}
