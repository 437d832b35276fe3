namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// What the update-mode badge shows for a device; the default, NotApplicable, shows nothing.
/// </summary>
public enum CloudUpdateStatusKindUi
{
    NotApplicable,
    WuAuOn,
    Ambiguous,
    WsusWuAuOff,
    WuDefaultWuAuOff,
    NotReady,
    TransitionPending,
    Drift,
    FetchError,
}
