namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A row of the balance (receivables) report: a customer that owes something, what it owes, its payments not applied
/// to an invoice, and the unpaid amounts of its invoices more than 30, 60, 90 and 120 days past due.
/// </summary>
public class BalanceReportItem
{
    public int UserId { get; set; }
    public string UserName { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Company { get; set; }
    public decimal CurrentBalance { get; set; }
    public decimal NotAppliedPayments { get; set; }
    public decimal InvoicesAmount30DayPastDue { get; set; }
    public decimal InvoicesAmount60DayPastDue { get; set; }
    public decimal InvoicesAmount90DayPastDue { get; set; }
    public decimal InvoicesAmount120DayPastDue { get; set; }
}
