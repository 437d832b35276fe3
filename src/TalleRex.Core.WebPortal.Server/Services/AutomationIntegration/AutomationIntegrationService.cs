/*
 * Reports whether the signed-in user may edit automation connectors. It loads the current user and
 * asks the peer role service for that user's access level on the automation connector management
 * permission.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.AutomationIntegration;

public class AutomationIntegrationService : IScopedService
{
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PeerRoleService _peerRoleService;

    public AutomationIntegrationService(AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService)
    {
        _authorizedUser = authorizedUser;
        _peerRoleService = peerRoleService;
    }

    public async Task<bool> UserHaveAccessToEditAutomationConnectors()
    {
        var currentUser = await _authorizedUser.GetUser();
        var peerPermAccess = await _peerRoleService.GetPermAccess(currentUser, PeerPerm.User_AutomationConnectorManagement);
        // HasFlag passes when the Edit bits are set, whatever other access bits the value also
        // carries.
        return peerPermAccess.HasFlag(RoleAccessTypeUi.Edit);
    }
}
