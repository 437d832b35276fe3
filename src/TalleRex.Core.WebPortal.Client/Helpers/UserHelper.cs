/*
 * Checks the user's role against the trimmed role names, matching case-sensitively.
 */
using TalleRex.Core.WebPortal.Dto.Auth;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class UserHelper
{
    public static bool HasRole(this AuthUser userInfo, params string[] roles) => roles.Select(o => o.Trim()).Contains(userInfo.Role.ToString());
}
