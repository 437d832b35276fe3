/*
 * Authorizes by asking the shared authentication state whether the current user is authenticated.
 * If so, it succeeds every pending requirement except role and claim requirements; if not, it
 * fails the whole context.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Infrastructure;
using TalleRex.Core.WebDavPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client;

public class AuthorizationHandler : IAuthorizationHandler
{
    private readonly AuthStateProvider _authState;

    public AuthorizationHandler(AuthStateProvider authState)
    {
        _authState = authState;
    }


    public async Task HandleAsync(AuthorizationHandlerContext context)
    {
        ArgumentNullException.ThrowIfNull(context);

        // The list is copied because Succeed removes requirements from the pending set, and
        // changing that set while looping over it would throw.
        var pendingRequirements = context.PendingRequirements.ToList();

        var authorizationState = await _authState.GetAuthenticationStateAsync();

        // A missing state, user or identity counts as unauthenticated.
        if (authorizationState?.User?.Identity?.IsAuthenticated == true)
        {
            foreach (var requirement in pendingRequirements)
            {
                // Role and claim requirements are their own handlers, which the framework's
                // pass-through handler runs against the user.
                if (requirement is RolesAuthorizationRequirement or ClaimsAuthorizationRequirement)
                {
                    continue;
                }
                context.Succeed(requirement);
            }
        }
        else
        {
            // Fail marks the context failed, so authorization is denied even if another handler
            // succeeds requirements.
            context.Fail();
        }

        await Task.CompletedTask;
    }
}
