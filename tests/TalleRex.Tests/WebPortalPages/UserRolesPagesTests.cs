using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>User roles pages (part 014): the retired creation-rules address sends the user on to the user roles
/// list with the same query, in place of the old entry in the history.</summary>
public class UserRolesPagesTests
{
	[Fact]
	public async Task TheRetiredAddressLeadsToTheUserRolesListKeepingTheQuery()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("organizations/organization/active-user-creation-rules/index?orgItemId=3&packageId=2");

		context.Render<LegacyRedirect>();

		Assert.Equal("http://localhost/organizations/organization/user-roles/index?orgItemId=3&packageId=2", navigation.Uri);
		Assert.True(navigation.History.First().Options.ReplaceHistoryEntry);
	}
}
