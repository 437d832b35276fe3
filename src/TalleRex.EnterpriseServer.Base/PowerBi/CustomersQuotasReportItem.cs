namespace TalleRex.EnterpriseServer.Base.PowerBi;

/// <summary>
/// One row of the customers' quotas report exported to Power BI. No caller reads a member of it yet.
/// </summary>
public class CustomersQuotasReportItem
{
}
