using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>AuthHelper (053): the access a user has on a page, from the peer role in force (none: full access; a
/// negative one: no access; otherwise the role's entry for the page) and from the account types the page is for.</summary>
public class AuthHelperTests
{
	[Fact]
	public void TheRoleInForce_DecidesTheAccess()
	{
		var owner = new AuthUser();
		var actingAsRole7 = new AuthUser { PeerRoleId = 0, EffectivePeerRoleId = 7, Permissions = new() { ["Servers"] = RoleAccessTypeUi.View } };
		var ownRole5 = new AuthUser { PeerRoleId = 5, EffectivePeerRoleId = 7, Permissions = new() { ["Servers"] = RoleAccessTypeUi.Edit } };
		var blocked = new AuthUser { PeerRoleId = -1, Permissions = new() { ["Servers"] = RoleAccessTypeUi.All } };

		Assert.Equal(RoleAccessTypeUi.All, owner.GetPermission(PeerPerm.Servers));
		Assert.Equal(RoleAccessTypeUi.View, actingAsRole7.GetPermission(PeerPerm.Servers));
		Assert.True(ownRole5.HasPermission(PeerPerm.Servers, RoleAccessTypeUi.Edit));
		Assert.False(ownRole5.HasPermission(PeerPerm.Servers, RoleAccessTypeUi.Add));
		Assert.Equal(RoleAccessTypeUi.None, blocked.GetPermission(PeerPerm.Servers));
	}

	[Fact]
	public void APageNotMeantForTheAccountType_GivesNoAccessWhateverTheRole()
	{
		// Servers is an administrator's page; account type 4 is a customer's account.
		var customer = new AuthUser { AccountType = 4 };
		var admin = new AuthUser { AccountType = 1 };

		Assert.Equal(RoleAccessTypeUi.None, customer.GetPermission(PeerPerm.Servers));
		Assert.Equal(RoleAccessTypeUi.All, admin.GetPermission(PeerPerm.Servers));
		Assert.Equal(RoleAccessTypeUi.All, customer.GetPermission(PeerPerm.SpaceExchangeServerMailboxes));
	}
}
