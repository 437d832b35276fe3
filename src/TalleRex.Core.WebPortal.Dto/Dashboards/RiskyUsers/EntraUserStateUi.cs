namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

/// <summary>
/// Enabled is 0.
/// </summary>
public enum EntraUserStateUi
{
    Enabled,
    Disabled,
    NotSynced,
    /// <summary>A risky user with no Entra object id: the risky users dashboard shows it as deleted.</summary>
    Deleted,
    // The names the risky users controller gives the states: a user without an object id or not returned by Entra
    // (the dashboard's Deleted), a blocked (disabled) and an unblocked (enabled) one.
    EntraNotFound = Deleted,
    EntraBlocked = Disabled,
    EntraUnblocked = Enabled,
}
