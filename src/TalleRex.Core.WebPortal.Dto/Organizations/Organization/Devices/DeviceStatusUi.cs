namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum DeviceStatusUi
{
    UpdatingNow,
    WinUpdateError,
    Unknown,
    OperaionSystemVersionErr,
    NotInstalledUpdatesErr,
    NotInstalledUpdates,
    UpToDate,
    Offline,
    Online,
    NotAuthorized,
    Ok,
    Critical,
    TooManyUpdates,
    Rebooting,
    Installing,
    SlaBreach,
    NotGrouped,
    Outdated,
    RuleApplicable,
    EndOfServicing,
    Error,
    Success,
    Warning,
}
