using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.Core.WebDavPortal.Server.CustomAttributes;

/// <summary>
/// Lets a request in only with a Bearer token (issued by the v2 AuthenticationController) that carries a role the
/// given AgentRoles value allows: ApiKey = a service (API key) token, User = a user token, UserOrApiKey = either,
/// SignatureAddin = a signature add-in token. The obsolete AgentFull role counts as both user and service, as in
/// BaseApi2Controller.HasUserRole/HasServiceRole.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
public class JwtAuthorizeAttribute : AuthorizeAttribute
{
    public const string Scheme = "Bearer";

    public JwtAuthorizeAttribute(AgentRoles role)
    {
        Role = role;
        AuthenticationSchemes = Scheme;
        Roles = RolesOf(role);
    }

    public AgentRoles Role { get; }

    public static string RolesOf(AgentRoles role)
    {
#pragma warning disable CS0612
        string full = AgentRolesConsts.AgentFull;
#pragma warning restore CS0612
        return role switch
        {
            AgentRoles.ApiKey => $"{full},{AgentRolesConsts.AgentService}",
            AgentRoles.User => $"{full},{AgentRolesConsts.AgentUser}",
            AgentRoles.UserOrApiKey => $"{full},{AgentRolesConsts.AgentUser},{AgentRolesConsts.AgentService}",
            AgentRoles.SignatureAddin => AgentRolesConsts.SignatureAddin,
            _ => throw new ArgumentOutOfRangeException(nameof(role), role, null)
        };
    }
}
