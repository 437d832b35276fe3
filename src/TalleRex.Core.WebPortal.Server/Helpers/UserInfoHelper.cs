/*
 * Role checks over user identities. HasRole compares the user's Role text against a
 * comma-separated list. The admin and reseller checks build on it and return false for null users
 * and peer identities.
 */
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class UserInfoHelper
{
	const string ADMINISTRATOR = "Administrator";
	const string RESELLER = "Reseller";

	public const int PeerRoleAdministratorId = 0;

	public static bool HasRole(this ITinyUser userInfo, string roles)
	{
		// Matching is exact and case-sensitive after trimming, e.g. "Administrator, Reseller"
		// matches Reseller but not reseller. A null userInfo throws here.
		return roles.Split(',')
			.Select(o => o.Trim())
			.Contains(userInfo.Role.ToString());
	}

    /// <summary>
    /// Effective user id: the owner's id for a peer identity, the identity's own id otherwise.
    /// </summary>
    public static int EffectiveUserId(this UserInfo userInfo) => userInfo.IsPeer ? userInfo.OwnerId : userInfo.UserId;

    public static bool IsAdminOrReseller(this ITinyUser userInfo)
    {
		return userInfo is not null && !userInfo.IsPeer && userInfo.HasRole($"{ADMINISTRATOR},{RESELLER}");
    }

    public static bool IsReseller(this ITinyUser userInfo)
    {
		return userInfo is not null && !userInfo.IsPeer && userInfo.HasRole(RESELLER);
    }

    public static bool IsAdmin(this ITinyUser userInfo)
    {
		return userInfo is not null && !userInfo.IsPeer && userInfo.HasRole(ADMINISTRATOR);
    }
}
