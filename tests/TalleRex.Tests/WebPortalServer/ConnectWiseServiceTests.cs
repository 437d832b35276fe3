using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.ConnectWise;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Who may edit the ConnectWise settings of the signed-in user: the company id by the edit level of its
/// permission, the EMS report setting only user 1 or an administrator peer.
/// </summary>
public class ConnectWiseServiceTests
{
	// The service for the signed-in user; role 9 is the administrators' system role, role 5 grants edit
	// and role 6 view on the ConnectWise association.
	private static ConnectWiseService Service(UserInfo user, PeerPermContext accountType)
	{
		var proxies = UsersServer((name, args) => name switch
		{
			nameof(IUserController.GetCurrentLoggedPeer) => user,
			nameof(IUserController.GetSystemPeerRoles) => new List<PeerRoleTiny> { new() { Id = 9, SystemRole = (int)SystemPeerRole.Administrator } },
			nameof(IUserController.GetPeerRoleModules) => new List<PeerRoleModule>
			{
				new() { Page = "ConnectWise", Control = "association_edition", AccessType = (int)args![0]! == 5 ? (int)RoleAccessType.Edit : (int)RoleAccessType.View }
			},
			_ => throw new NotSupportedException(name)
		});
		var (authorized, peerRoles) = SignedIn(proxies, Claims(user, accountType));
		return new ConnectWiseService(authorized, peerRoles);
	}

	[Fact]
	public async Task The_company_id_needs_edit_access_and_the_ems_report_setting_user_1_or_an_administrator_peer()
	{
		// The company id: edit access on the association, view is not enough.
		Assert.True(await Service(new UserInfo { UserId = 20, Username = "p", IsPeer = true, PeerRoleId = 5 }, PeerPermContext.Admin)
			.UserHaveAccessToEditConnectWiseCompanyId());
		Assert.False(await Service(new UserInfo { UserId = 21, Username = "q", IsPeer = true, PeerRoleId = 6 }, PeerPermContext.Admin)
			.UserHaveAccessToEditConnectWiseCompanyId());

		// The EMS report setting: user 1, or a peer of the administrators' system role.
		Assert.True(await Service(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator }, PeerPermContext.Admin)
			.UserHaveAccessToEditEmsSettingHideDataFromAdminReport());
		Assert.False(await Service(new UserInfo { UserId = 2, Username = "admin2", Role = UserRole.Administrator }, PeerPermContext.Admin)
			.UserHaveAccessToEditEmsSettingHideDataFromAdminReport());
		Assert.True(await Service(new UserInfo { UserId = 40, Username = "ap", IsPeer = true, PeerRoleId = 9 }, PeerPermContext.Admin)
			.UserHaveAccessToEditEmsSettingHideDataFromAdminReport());
		Assert.False(await Service(new UserInfo { UserId = 41, Username = "rp", IsPeer = true, PeerRoleId = 5 }, PeerPermContext.Admin)
			.UserHaveAccessToEditEmsSettingHideDataFromAdminReport());
	}
}
