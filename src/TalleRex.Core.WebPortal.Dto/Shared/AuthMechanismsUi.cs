namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name, at the
/// numbers of the provider's AuthMechanisms, which the server's mappers cast to and from (a login is
/// basic authentication).
/// </summary>
public enum AuthMechanismsUi
{
    None = 0,
    Login = 1,
}
