namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum CacheControlModeUi
{
    DisableCache,
    UseMaxAge,
    UseExpires,
}
