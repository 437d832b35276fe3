/*
 * Transaction list filter for a user, optionally narrowed to one subscription, by invoice status.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class TransactionsFilter: TableSearchPagedFilter
{
    public int UserId { get; set; }
    public int? SubscriptionId { get; set; }
    public InvoiceStatusFilterUi InvoiceStatusFilter { get; set; }
}
