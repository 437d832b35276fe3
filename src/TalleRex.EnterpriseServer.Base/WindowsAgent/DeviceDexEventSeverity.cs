namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex event severity.
/// </summary>
public enum DeviceDexEventSeverity
{
    Audit,
}
