namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// A refund of a customer's subscription: the amount, to which payment profile (none refunds to the
/// credit account), and a comment.
/// </summary>
public class RefundModel
{
    public int UserId { get; set; }
    public int SubscriptionId { get; set; }
    public int? PaymentProfileId { get; set; }
    public decimal Amount { get; set; }
    public string Comment { get; set; }
}
