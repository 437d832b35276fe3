namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job session status.
/// </summary>
public enum VeeamO365JobSessionStatus
{
    Stopped,
    Running,
    Success,
    Failed,
    Warning,
    NotConfigured,
    Disconnected,
    Queued,
}
