using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Teams user plans are editable by an administrator, and by others only when the plan is the
/// organization's own or, as a shared plan, the customer's; the user list is read page by page.
/// </summary>
public class MicrosoftTeamUsersControllerTests
{
	private static (MicrosoftTeamUsersController, OrganizationServiceFakes) Controller(UserRole role)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", new UserInfo { UserId = 3, Username = "user", Role = role })
			.On("GetTeamsUserPlans", new List<TeamsUserPlan>
			{
				new() { ItemId = 5 }, new() { ItemId = 6 }, new() { ItemId = 0, CustomerId = 9 }, new() { ItemId = 0, CustomerId = 8 },
			})
			.On("GetTeamsUsersPaged", new TeamsUsersPagedResult { Value = new TeamsUsersPaged { RecordsCount = 30, PageUsers = [] } });
		var user = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(new Claim(ClaimTypes.Name, "user"), new Claim("peerroleid", "0")) }, fakes.Provider);
		return (new MicrosoftTeamUsersController(fakes.Provider, user), fakes);
	}

	[Fact]
	public async Task Plans_of_the_organization_or_its_customer_are_editable_and_pages_ask_for_the_right_rows_and_order()
	{
		var (reseller, fakes) = Controller(UserRole.Reseller);

		// The organization's own plan and the customer's shared plan are editable; other plans are not.
		Assert.Equal([false, true, false, true], (await reseller.GetTeamsUserPlans(5, 9)).Select(p => p.IsReadOnly));
		// With no customer, no shared plan is editable.
		Assert.Equal([false, true, true, true], (await reseller.GetTeamsUserPlans(5, 0)).Select(p => p.IsReadOnly));
		// An administrator edits them all.
		Assert.All(await Controller(UserRole.Administrator).Item1.GetTeamsUserPlans(5, 0), p => Assert.False(p.IsReadOnly));

		// A page names its sort column and direction and starts at its first row; by default it is by display name, ascending.
		var page = await reseller.GetTeamsUsersPaged(new TeamsUserTableFilter { OrgItemId = 5, OrderBy = "Email DESC", PageIndex = 2, PageSize = 10 });
		Assert.Equal(30, page.Total);
		Assert.Equal(new object?[] { 5, "DisplayName", null, "Email", "DESC", 20, 10 }, fakes.ArgsOf("GetTeamsUsersPaged"));
		fakes.Calls.Clear();
		await reseller.GetTeamsUsersPaged(new TeamsUserTableFilter { OrgItemId = 5, FilterColumn = "Email", FilterValue = "ann", PageSize = 10 });
		Assert.Equal(new object?[] { 5, "Email", "ann", "DisplayName", "ASC", 0, 10 }, fakes.ArgsOf("GetTeamsUsersPaged"));
	}
}
