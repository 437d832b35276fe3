namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A customer's balance, open invoices and next billing in brief.
/// </summary>
public class SubscriptionsBriefInfo
{
    public decimal CurrentBalance { get; set; }
    public decimal InvoicesAmountPastDue { get; set; }
    public int OpenInvoices { get; set; }
    public DateTime NextBillingDateTime { get; set; }
    public decimal NextBillingAmount { get; set; }
    public bool HasActiveSubscriptions { get; set; }
}
