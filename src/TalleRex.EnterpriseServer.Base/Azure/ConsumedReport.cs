namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// The Azure consumption of an organization in one billing month, item by item.
/// </summary>
public class ConsumedReport
{
    public ConsumedReportItem[] ReportItems { get; set; }
}
