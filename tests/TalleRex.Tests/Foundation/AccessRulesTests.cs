using TalleRex.Base.Access;

namespace TalleRex.Tests.Foundation;

/// <summary>019: which account types a permission reaches, and the names quotas and groups are stored under.</summary>
public class AccessRulesTests
{
	[Fact]
	public void Permission_ReachesOnlyTheAccountTypesOfItsContext()
	{
		// Mailboxes is written out as All; UsersInvitations is limited to admins and resellers;
		// UserSpaces passes no context and takes the attribute's default, Admin.
		Assert.True(PeerPerm.SpaceExchangeServerMailboxes.IsAvailableTo(PeerPermContext.Customer));
		Assert.True(PeerPerm.UsersInvitations.IsAvailableTo(PeerPermContext.Reseller));
		Assert.False(PeerPerm.UsersInvitations.IsAvailableTo(PeerPermContext.Customer));
		Assert.False(PeerPerm.UserSpaces.IsAvailableTo(PeerPermContext.Reseller));
		Assert.Throws<ArgumentOutOfRangeException>(() => ((PeerPerm)int.MaxValue).GetEffectiveContext());
	}

	[Fact]
	public void QuotaAndResourceGroup_AreStoredUnderTheirAttributeNames()
	{
		Assert.Equal("HostedSolution.Organizations", Quota.HostedSolutionOrganizations.GetName());
		Assert.Equal("Sharepoint  Server", ResourceGroup.SharepointServer.GetName());
		Assert.Equal(Quota.HostedSolutionOrganizations, PeerPermGroup.Org.GetAttr().Quota);
		// None carries no name.
		Assert.Throws<ArgumentOutOfRangeException>(() => Quota.None.GetName());
	}

	[Fact]
	public void AccessKinds_AndTheRefusalMessage()
	{
		Assert.True(AccessErrorKinds.IsAccessKind(AccessErrorKinds.ResourceDenied));
		Assert.False(AccessErrorKinds.IsAccessKind("access.ResourceDenied"));
		Assert.False(AccessErrorKinds.IsAccessKind(null));

		var ex = new ForbiddenAccessException(new[] { PeerPerm.Note, PeerPerm.AuditLog });
		Assert.Equal("The user does not have permission Note, AuditLog to perform the operation.", ex.Message);
	}
}
