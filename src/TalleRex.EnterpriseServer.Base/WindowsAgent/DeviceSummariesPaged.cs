namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device summaries paged.
/// </summary>
public class DeviceSummariesPaged
{
}
