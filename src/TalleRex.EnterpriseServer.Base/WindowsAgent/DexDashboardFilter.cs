namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: dex dashboard filter.
/// </summary>
public class DexDashboardFilter
{
}
