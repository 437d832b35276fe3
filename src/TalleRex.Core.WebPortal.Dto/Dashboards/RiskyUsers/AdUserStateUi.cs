namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

/// <summary>
/// Enabled is 0.
/// </summary>
public enum AdUserStateUi
{
    Enabled,
    Disabled,
    NotInAd,
    // The names the risky users controller gives the states: an unknown account, a disabled (blocked) and an enabled one.
    AdNotFound = NotInAd,
    AdBlocked = Disabled,
    AdUnblocked = Enabled,
}
