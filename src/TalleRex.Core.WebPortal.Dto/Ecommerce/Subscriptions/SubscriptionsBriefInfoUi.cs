/*
 * Account summary: balance, past-due invoice amount, open invoice count, next billing time and
 * amount, and an active-subscription flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class SubscriptionsBriefInfoUi
{
    public decimal CurrentBalance { get; set; }
    public decimal InvoicesAmountPastDue { get; set; }
    public int OpenInvoices { get; set; }
    public DateTime NextBillingDateTime { get; set; }
    public decimal NextBillingAmount { get; set; }
    public bool HasActiveSubscriptions { get; set; }
}
