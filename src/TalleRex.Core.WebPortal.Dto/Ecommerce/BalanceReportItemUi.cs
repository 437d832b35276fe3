namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

/// <summary>
/// A row of the receivables (balance) report: a customer, its current balance, payments not yet applied
/// to invoices, and the invoice amounts 30, 60, 90 and 120 days past due.
/// </summary>
public class BalanceReportItemUi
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
