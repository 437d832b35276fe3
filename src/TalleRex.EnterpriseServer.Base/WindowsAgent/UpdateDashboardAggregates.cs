namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: update dashboard aggregates.
/// </summary>
public class UpdateDashboardAggregates
{
}
