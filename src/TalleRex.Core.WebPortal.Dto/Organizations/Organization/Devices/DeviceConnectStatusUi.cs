namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum DeviceConnectStatusUi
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
