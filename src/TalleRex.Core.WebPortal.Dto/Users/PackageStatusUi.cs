namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1, so a default of zero matches no member.
/// </summary>
public enum PackageStatusUi
{
    Active = 1,
    Suspended = 2,
    Cancelled = 3,
    New = 4,
    // The space statistics page's names: suspending a space disables it; stopping it cancels it.
    Disabled = Suspended,
    Stopped = Cancelled
}
