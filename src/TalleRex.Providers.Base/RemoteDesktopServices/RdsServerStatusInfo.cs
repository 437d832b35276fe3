namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// Status text of an RDS server (starting with "Online" when it is up), or why it could not be read.
/// </summary>
public class RdsServerStatusInfo
{
    public string Status { get; set; }
    public RdsServerStatusFailureKind? FailureKind { get; set; }
    public string FailureReason { get; set; }
}
