namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: dex event counts.
/// </summary>
public class DexEventCounts
{
}
