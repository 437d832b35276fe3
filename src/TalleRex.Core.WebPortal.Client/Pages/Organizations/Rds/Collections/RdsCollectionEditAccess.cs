/*
 * Turns a signed-in user's configured permissions into fixed yes/no flags for the collection edit
 * page, with None as an all-false default. FromUser evaluates every flag once at construction, so
 * the record is a snapshot, and IsTabAvailable maps tabs onto two of those flags.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections;

public sealed record RdsCollectionEditAccess(
	bool CanSendMessages,
	bool CanManageServerPower,
	bool CanViewUserExperience,
	bool CanViewCustomApplications,
	bool CanManageCustomApplications,
	bool CanPickOrganizationUsers,
	bool CanPickOrganizationGroups,
	bool CanSendSetupInstructions,
	bool CanShadowSessions
)
{
	/// <summary>
	/// Every flag is false, yet IsTabAvailable still returns true for tabs other than the two gated
	/// ones.
	/// </summary>
	public static RdsCollectionEditAccess None { get; } = new(
		CanSendMessages: false,
		CanManageServerPower: false,
		CanViewUserExperience: false,
		CanViewCustomApplications: false,
		CanManageCustomApplications: false,
		CanPickOrganizationUsers: false,
		CanPickOrganizationGroups: false,
		CanSendSetupInstructions: false,
		CanShadowSessions: false
	);

	public static RdsCollectionEditAccess FromUser(AuthUser user)
	{
		// Checked once and reused: it alone grants picking users, is one of two routes to picking
		// groups, and is required for setup instructions. A user with list access to SESSION_LIST
		// but not USER_PROFILE_SHAREFOLDER_USER_CLOSE can pick users and groups but cannot send
		// instructions.
		var sessionManagement = PermissionHelper.HasConfiguredPermission(user, PeerPerm.SESSION_LIST, RoleAccessTypeUi.List);
		return new RdsCollectionEditAccess(
			CanSendMessages: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MESSAGE_SEND, RoleAccessTypeUi.All),
			CanManageServerPower: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MACHINE_RESTART, RoleAccessTypeUi.All),
			CanViewUserExperience: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MACHINE_RESTART, RoleAccessTypeUi.List),
			CanViewCustomApplications: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MACHINE_LIST, RoleAccessTypeUi.List),
			CanManageCustomApplications: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MACHINE_LIST, RoleAccessTypeUi.All),
			CanPickOrganizationUsers: sessionManagement,
			CanPickOrganizationGroups: sessionManagement || PermissionHelper.HasConfiguredPermission(user, PeerPerm.USERGROUP_USER_SHOW, RoleAccessTypeUi.List),
			CanSendSetupInstructions: sessionManagement
				&& PermissionHelper.HasConfiguredPermission(user, PeerPerm.USER_PROFILE_SHAREFOLDER_USER_CLOSE, RoleAccessTypeUi.List),
			CanShadowSessions: PermissionHelper.HasConfiguredPermission(user, PeerPerm.MESSAGE_SEND, RoleAccessTypeUi.All)
		);
	}

	public bool IsTabAvailable(EditTab tab)
	{
		// Only two tabs are gated; any other EditTab value falls to the default and is shown.
		return tab switch
		{
			EditTab.UserExperience => CanViewUserExperience,
			EditTab.CustomApplications => CanViewCustomApplications,
			_ => true
		};
	}
}
