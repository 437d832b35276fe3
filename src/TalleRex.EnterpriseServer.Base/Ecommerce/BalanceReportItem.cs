namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A row of the balance report. No caller reads a member of it yet.
/// </summary>
public class BalanceReportItem
{
}
