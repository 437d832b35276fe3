/*
 * Exposes bulk user-action endpoints for an organization's active-user list as thin pass-throughs.
 * Each action forwards its arguments to UserActionsService and returns the service's result
 * unchanged. Listing actions, loading license choices and dialog data, and running actions or role
 * changes all take place in that service.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
public class UserActionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
    IHttpContextAccessor httpContextAccessor, UserActionsService service)
    : ControllerBaseExt(proxies, authorizedUser), IUserActionsController
{
    [HttpPost]
    public async Task<ActionsListResult> GetActionsList(ActionsListOptions options)
    {
        // The controller keeps no state between listing and running actions; the options go to the
        // service exactly as received.
        ActionsListResult actionsListResult = await service.GetActionsList(options);
        
        return actionsListResult;
    }
    
    [HttpPost]
    public async Task<List<ListItem>> GetO365LicensesForAssign(int orgItemId)
    {
        List<ListItem> result = await service.GetO365LicensesForAssign(orgItemId);
        return result;
    }

    [HttpPost]
    public async Task<MessageEventArgs> DoAction(DoActionOptions options)
    {
        MessageEventArgs result = await service.DoAction(options);
        return result;
    }

    [HttpPost]
    public async Task<DisableUserDialogModelUi> GetDisableUserDialogModel(int orgItemId)
    {
        DisableUserDialogModelUi result = await service.GetDisableUserDialogModel(orgItemId);
        return result;
    }

    /// <summary>
    /// Uses the same DoActionOptions as DoAction but returns a UserRoleBulkActionResultUi rather
    /// than a MessageEventArgs.
    /// </summary>
    [HttpPost]
    public async Task<UserRoleBulkActionResultUi> DoUserRoleBulkAction(DoActionOptions options)
    {
        UserRoleBulkActionResultUi result = await service.DoUserRoleBulkAction(options);
        return result;
    }
}
