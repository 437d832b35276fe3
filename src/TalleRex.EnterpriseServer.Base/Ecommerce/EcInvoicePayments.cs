namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The part of a payment (transaction) applied to one invoice.
/// </summary>
public class EcInvoicePayments
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int InvoiceId { get; set; }
    public int TransactionId { get; set; }
    public decimal Amount { get; set; }
}
