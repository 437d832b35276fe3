namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum SubscriptionAuthorizeEnvironments
{
    Production,
    Sandbox,
}
