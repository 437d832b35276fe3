namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job session object status.
/// </summary>
public enum VeeamO365JobSessionObjectStatus
{
    Success,
    Warning,
    Failed,
}
