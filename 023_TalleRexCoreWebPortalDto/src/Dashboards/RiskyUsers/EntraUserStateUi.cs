namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

/// <summary>
/// Enabled is 0.
/// </summary>
public enum EntraUserStateUi
{
    Enabled,
    Disabled,
    NotSynced
}
