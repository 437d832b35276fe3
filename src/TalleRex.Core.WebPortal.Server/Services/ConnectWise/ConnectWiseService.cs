/*
 * Answers two edit-permission questions for the signed-in user, each starting from the user
 * fetched through the authorized-user provider. Editing the ConnectWise company id depends on the
 * peer access level for one permission including Edit. The admin-report hiding setting is instead
 * granted to user id 1, or to a peer holding the admin system role.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Server.Services.ConnectWise;

public class ConnectWiseService : IScopedService
{
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PeerRoleService _peerRoleService;

    public ConnectWiseService(AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService)
    {
        _authorizedUser = authorizedUser;
        _peerRoleService = peerRoleService;
    }

    public async Task<bool> UserHaveAccessToEditConnectWiseCompanyId()
    {
        var currentUser = await _authorizedUser.GetUser();
        var peerPermAccess = await _peerRoleService.GetPermAccess(currentUser, PeerPerm.User_ConnectWiseAssociationEdition);
        return peerPermAccess.HasFlag(RoleAccessTypeUi.Edit);
    }

    public async Task<bool> UserHaveAccessToEditEmsSettingHideDataFromAdminReport()
    {
        var currentUser = await _authorizedUser.GetUser();
        bool canManage = currentUser.UserId == 1;
        // The role lookup runs only for peers other than user 1, so any other non-peer user gets
        // false.
        if (!canManage && currentUser.IsPeer)
        {
            canManage = await _peerRoleService.HasAdminSystemRole(currentUser);
        }
        return canManage;
    }
}
