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
    Deleted
}
