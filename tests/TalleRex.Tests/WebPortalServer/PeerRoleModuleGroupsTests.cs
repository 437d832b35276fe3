using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>The create-peer-role page's permission groups are named on the WebPortal server through the localizer
/// (PeerRoleService), which throws for a type with no resource set: the catalogue's enums have an empty one.</summary>
public class PeerRoleModuleGroupsTests
{
	[Fact]
	public void The_permission_groups_and_members_are_named_by_their_keys()
	{
		Assert.Equal(nameof(PeerPermGroup.AdminAccount), PeerPermGroup.AdminAccount.Localize());
		Assert.Equal(nameof(PeerPerm.Comments), PeerPerm.Comments.Localize());
	}
}
