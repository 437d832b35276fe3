namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex rollup issue.
/// </summary>
public enum DexRollupIssue
{
    None,
    Ping,
    Wifi,
    Storage,
    LogonTime,
    Audit,
    LatestPatch,
}
