namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: dex dashboard aggregates.
/// </summary>
public class DexDashboardAggregates
{
}
