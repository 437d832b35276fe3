namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device connect status.
/// </summary>
public enum DeviceConnectStatus
{
    CheckedIn,
    LastSeenInLast24H,
    LastSeenMoreThan24H,
    Stable,
    NotResponding,
    Offline,
    Connected,
    LongPeriodWithoutConnection,
    ShortPeriodWithoutConnection,
    Battery,
    Disconnected,
    Online,
    Orphaned,
    OutOfReach,
    Inactive,
    NotActive,
    Unknown,
    Compliant,
    OutdatedPassword,
}
