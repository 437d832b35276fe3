/*
 * Decides whether a user holds a permission at an access level: null users fail, an AuthHelper
 * grant wins, and permissions unavailable to the account type fail.
 */
using System.Linq;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class PermissionHelper
{
    public static bool HasConfiguredPermission(this AuthUser user, PeerPerm perm, RoleAccessTypeUi accessType)
    {
        if (user is null)
        {
            return false;
        }
        // If permission manager policy granted access, return that
        if (AuthHelper.GetPermission(user, perm).HasFlag(accessType))
        {
            return true;
        }

        if (!AuthHelper.IsAvailableToAccountType(user, perm))
        {
            return false;
        }

        var attr = perm.GetAttr();
        // Key is Page, or Page.Control when a control is set.
        var permissionKey = string.IsNullOrEmpty(attr.Control) ? attr.Page : $"{attr.Page}.{attr.Control}";

        // Case-insensitive matches; the highest value decides, None when nothing matches, false
        // for null Permissions.
        return user.Permissions?.Where(p => p.Key.Equals(permissionKey, StringComparison.InvariantCultureIgnoreCase)).Select(p => p.Value)
            .DefaultIfEmpty(RoleAccessTypeUi.None).Max().HasFlag(accessType) == true;
    }
}
