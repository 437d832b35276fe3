using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>PermissionHelper (053): a permission configured for the role counts whatever the case of its key, but
/// never on a page that is not meant for the user's account type.</summary>
public class PermissionHelperTests
{
	[Fact]
	public void ConfiguredKey_MatchesIgnoringCase_WithinTheAccountTypesPages()
	{
		var peer = new AuthUser
		{
			PeerRoleId = 5,
			AccountType = 4,
			Permissions = new() { ["spaceexchangeserver.MAILBOXES"] = RoleAccessTypeUi.Edit, ["servers"] = RoleAccessTypeUi.All },
		};

		Assert.False(peer.HasPermission(PeerPerm.SpaceExchangeServerMailboxes));
		Assert.True(peer.HasConfiguredPermission(PeerPerm.SpaceExchangeServerMailboxes, RoleAccessTypeUi.Edit));
		Assert.False(peer.HasConfiguredPermission(PeerPerm.SpaceExchangeServerMailboxes, RoleAccessTypeUi.Add));
		Assert.False(peer.HasConfiguredPermission(PeerPerm.Servers, RoleAccessTypeUi.View));
		Assert.False(((AuthUser)null!).HasConfiguredPermission(PeerPerm.Servers, RoleAccessTypeUi.View));
	}
}
