using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The remote application editor (053) resolves the application's stored user groups to the collection's users:
/// a stored account is the user of that name, not the first one whose name merely contains it.</summary>
public class RdsRemoteApplicationUserGroupsTests
{
	[Fact]
	public void AStoredAccount_ResolvesToThatUser()
	{
		OrganizationUserUi[] users =
		[
			new() { AccountId = 1, AccountName = "jsmith2", SamAccountName = @"DOM\jsmith2", UserPrincipalName = "jsmith2@org.test" },
			new() { AccountId = 2, AccountName = "jsmith", SamAccountName = @"DOM\jsmith", UserPrincipalName = "jsmith@org.test" },
		];

		var mapped = EditRemoteApplicationModalDialog.MapAssignedUserGroups([@"DOM\jsmith"], users, []);

		Assert.Equal("jsmith", Assert.Single(mapped).AccountName);
	}
}
