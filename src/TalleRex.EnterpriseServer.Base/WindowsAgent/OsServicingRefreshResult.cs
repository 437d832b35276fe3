namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: os servicing refresh result.
/// </summary>
public class OsServicingRefreshResult
{
}
