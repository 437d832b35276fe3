namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum ExpireWebContentAfterType
{
    Days,
    Seconds,
    Minutes,
    Hours,
}
