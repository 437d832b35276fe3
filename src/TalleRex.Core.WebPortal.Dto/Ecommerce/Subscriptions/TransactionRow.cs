/*
 * One transaction list row linking an invoice and a payment profile, with type, state, amount,
 * balance, comment and attachment ids.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class TransactionRow
{
    public int Id { get; set; }
    public int InvoiceId { get; set; }
    public DateTime CreatedAt { get; set; }
    
    public string RelatedEntityName { get; set; }
    public string ProductName { get; set; }
    
    /// <summary>
    /// Transaction Id from payment system.
    /// </summary>
    public string TransactionId { get; set; }
    public string CheckNumber { get; set; }

    /// <summary>
    /// The attribute gives TransactionTypeName as the filter column for this property.
    /// </summary>
    [FilterColumnName("TransactionTypeName")]
    public TransactionTypeUi TransactionType { get; set; }
    
    public TransactionStateUi TransactionState { get; set; }
    public string PaymentProfileName { get; set; }
    public string Comment { get; set; }
    /// <summary>
    /// Attachments holds ids and is null unless assigned.
    /// </summary>
    public int[] Attachments { get; set; }
    public decimal Amount { get; set; }
    public decimal Balance { get; set; }
}
