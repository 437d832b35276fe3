/*
 * Decides ASP.NET Core authorization requirements for the portal client from the current user's
 * role and from portal policy settings. When no resource is given, each of the four menu-access
 * requirements admits administrators and fails for roles not listed in its switch. For resellers,
 * it asks a policy controller whether that area is hidden, and the peer-roles requirement also
 * admits providers. Any other requirement without a resource succeeds. When the resource is a
 * PeerPerm, the View, Edit, Add and Delete requirements are matched against the permission flags
 * AuthHelper computes for the user. The requirement classes at the end are empty markers that
 * policies attach.
 */
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client;

/// <summary>
/// Registered as an IAuthorizationHandler, so it is asked about every pending requirement of a
/// policy evaluation; the three injected services are used only inside HandleAsync.
/// </summary>
public class AuthorizationHandler : IAuthorizationHandler
{
    private AuthStateProvider _authStateProvider;
    private ITalleRexPoliciesController _talleRexPoliciesController;
    private ITalleRexAccountProfilePoliciesController _accountProfilePoliciesController;

    public AuthorizationHandler(AuthStateProvider authStateProvider, ITalleRexPoliciesController talleRexPoliciesController, ITalleRexAccountProfilePoliciesController accountProfilePoliciesController)
    {
        _authStateProvider = authStateProvider;
        _talleRexPoliciesController = talleRexPoliciesController;
        _accountProfilePoliciesController = accountProfilePoliciesController;
    }

    public async Task HandleAsync(AuthorizationHandlerContext context)
    {
        ArgumentNullException.ThrowIfNull(context);
        // PendingRequirements is copied first because Succeed removes the requirement from that
        // set, and changing the set while enumerating it directly would break the loop.
        var pendingRequirements = context.PendingRequirements.ToList();
        foreach (var requirement in pendingRequirements)
        {
            if (context.Resource is null)
            {
                if (requirement is AccessToPoliciesRequirement)
                {
                    // The current user is fetched again for each requirement that needs a role.
                    // context.Fail marks the whole evaluation as failed, so a reseller blocked
                    // here is denied even if other requirements succeed.
                    var role = (await _authStateProvider.GetCurrentUser()).Role;
                    switch (role)
                    {
                        case UserRoleUi.Administrator:
                            context.Succeed(requirement);
                            break;
                        case UserRoleUi.Reseller:
                            if (await _talleRexPoliciesController.HidePoliciesMenuForResellers())
                            {
                                context.Fail();
                                break;
                            }
                            context.Succeed(requirement);
                            break;
                        default:
                            context.Fail();
                            break;
                    }
                }
                else if (requirement is AccessToHostingPlansRequirement)
                {
                    var role = (await _authStateProvider.GetCurrentUser()).Role;
                    switch (role)
                    {
                        case UserRoleUi.Administrator:
                            context.Succeed(requirement);
                            break;
                        case UserRoleUi.Reseller:
                            if (await _accountProfilePoliciesController.IsHostingPlansHiddenForResellers())
                            {
                                context.Fail();
                                break;
                            }
                            context.Succeed(requirement);
                            break;
                        default:
                            context.Fail();
                            break;
                    }
                }
                else if (requirement is AccessToPeerRolesRequirement)
                {
                    var role = (await _authStateProvider.GetCurrentUser()).Role;
                    switch (role)
                    {
                        // Providers are admitted to peer roles along with administrators; the
                        // other three menu requirements send Provider to the failing default
                        // branch.
                        case UserRoleUi.Administrator or UserRoleUi.Provider:
                            context.Succeed(requirement);
                            break;
                        case UserRoleUi.Reseller:
                            if (await _accountProfilePoliciesController.IsPeerRolesHiddenForResellers())
                            {
                                context.Fail();
                                break;
                            }
                            context.Succeed(requirement);
                            break;
                        default:
                            context.Fail();
                            break;
                    }
                }
                else if (requirement is AccessToHostingAddOnsRequirement)
                {
                    var role = (await _authStateProvider.GetCurrentUser()).Role;
                    switch (role)
                    {
                        case UserRoleUi.Administrator:
                            context.Succeed(requirement);
                            break;
                        case UserRoleUi.Reseller:
                            if (await _accountProfilePoliciesController.IsHostingAddOnsHiddenForResellers())
                            {
                                context.Fail();
                                break;
                            }
                            context.Succeed(requirement);
                            break;
                        default:
                            context.Fail();
                            break;
                    }
                }
                else
                {
                    // Any other requirement with no resource, including View, Edit, Add and
                    // Delete, succeeds without a check.
                    context.Succeed(requirement);
                }
            }
            else
            {
                // Only PeerPerm resources are handled; with any other resource type nothing is
                // called, so the requirement stays pending and does not succeed through this
                // handler.
                switch (context.Resource)
                {
                    case PeerPerm resource:
                            var permissions = AuthHelper.GetPermission(await _authStateProvider.GetCurrentUser(), resource);
                            RoleAccessTypeUi roleAccessType;
                            // Each level demands all the flags of the levels below it. For an
                            // EditRequirement, the permissions must contain both View and Edit, so
                            // View|Edit|Add passes while View alone fails. A requirement outside
                            // these four throws an InvalidOperationException.
                            switch (requirement)
                            {
                                case ViewRequirement:
                                    roleAccessType = RoleAccessTypeUi.View;
                                    break;
                                case EditRequirement:
                                    roleAccessType = RoleAccessTypeUi.View | RoleAccessTypeUi.Edit;
                                    break;
                                case AddRequirement:
                                    roleAccessType = RoleAccessTypeUi.View | RoleAccessTypeUi.Edit | RoleAccessTypeUi.Add;
                                    break;
                                case DeleteRequirement:
                                    roleAccessType = RoleAccessTypeUi.View | RoleAccessTypeUi.Edit | RoleAccessTypeUi.Add | RoleAccessTypeUi.Delete;
                                    break;
                                default:
                                    throw new InvalidOperationException($"Unexpected type of Requirement ({requirement.GetType()})");
                            }
                            // HasFlag is true only when every bit set in roleAccessType is also
                            // set in permissions.
                            if (permissions.HasFlag(roleAccessType))
                            {
                                context.Succeed(requirement);
                            }
                            else
                            {
                                context.Fail();
                            }

                        break;
                }
            }
        }
    }
}

/// <summary>
/// Marker requirements with no data; HandleAsync recognises them only by their type.
/// </summary>
public class ViewRequirement : IAuthorizationRequirement
{
}

public class EditRequirement : IAuthorizationRequirement
{
}

public class AddRequirement : IAuthorizationRequirement
{
}

public class DeleteRequirement : IAuthorizationRequirement
{
}

public class AccessToPoliciesRequirement : IAuthorizationRequirement
{
}

public class AccessToHostingPlansRequirement : IAuthorizationRequirement
{
}

public class AccessToPeerRolesRequirement : IAuthorizationRequirement
{
}

public class AccessToHostingAddOnsRequirement : IAuthorizationRequirement
{
}
