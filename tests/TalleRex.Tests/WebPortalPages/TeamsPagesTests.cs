using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using PlanEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Plans.Edit;
using PlansIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Plans.Index;
using UserEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Users.Edit;
using UsersIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Users.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Microsoft Teams pages (part 048): saving a read-only plan sends it as a new plan (id 0) of the page's
/// organization and customer, leaving the original as it was; the users list asks only for the users of its
/// organization, and links a user's name to the Teams user page and the principal name to the user page; the plans list
/// shows the plans of its organization and customer, each name opening the plan edit page; a rejected plan save on the
/// Teams user page shows an error and leaves the page usable.</summary>
public class TeamsPagesTests
{
	[Fact]
	public async Task AReadOnlyPlan_IsSavedAsANewCopy()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlan) => Task.FromResult(new TeamsUserPlanUi
			{
				Id = 5, PlanName = "Standard", IsReadOnly = true,
				// A plan's emergency calls notify a group (the policy editor's default mode asks for one before a save).
				EmergencyCallingPolicy = new EmergencyCallingPolicyUi { NotificationGroup = "alerts@contoso.test" }
			}),
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlans) => Task.FromResult(new[] { new TeamsUserPlanUi { Id = 5, IsReadOnly = true } }),
			nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/teams/plans/edit?id=5&userId=7&packageId=2&orgItemId=3");

		var cut = context.Render<PlanEdit>();
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan)));
		var sent = (TeamsUserPlanUi)fake.Calls.Single(c => c.Name == nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan)).Args[0]!;
		Assert.Equal((0, 3, 7), (sent.Id, sent.ItemId, sent.CustomerId));
		Assert.NotEqual("Standard", sent.PlanName);
	}

	[Fact]
	public async Task TheUsersList_AsksForItsOrganizationsUsers_AndLinksEachName()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.GetTeamsUsersPaged) => Task.FromResult(new TablePagedDataUi<TeamsUserUi>
			{
				Data = [new TeamsUserUi { AccountId = 11, DisplayName = "Ann", UserPrincipalName = "ann@contoso.test" }],
				Total = 1
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/teams/users/index?userId=7&packageId=2&orgItemId=3");

		var cut = context.Render<UsersIndex>();

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("a"), a => a.TextContent.Trim() == "Ann"));
		Assert.Equal(3, ((TeamsUserTableFilter)fake.Calls.First(c => c.Name == nameof(IMicrosoftTeamUsersController.GetTeamsUsersPaged)).Args[0]!).OrgItemId);
		var nameLink = cut.FindAll("a").Single(a => a.TextContent.Trim() == "Ann").GetAttribute("href")!;
		var principalLink = cut.FindAll("a").Single(a => a.TextContent.Trim() == "ann@contoso.test").GetAttribute("href")!;
		// The name leads to the Teams user page's own route.
		Assert.StartsWith("organizations/teams/users/edit?", nameLink.TrimStart('/'));
		Assert.Contains("id=11", nameLink, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("accountId=11", principalLink, StringComparison.OrdinalIgnoreCase);
		Assert.NotEqual(nameLink.Split('?')[0], principalLink.Split('?')[0]);
	}

	[Fact]
	public async Task ThePlansList_ShowsItsOrganizationsPlans_AndLinksEachToItsEditPage()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlans) => Task.FromResult(new[] { new TeamsUserPlanUi { Id = 5, PlanName = "Calling" } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/teams/plans/index?userId=7&packageId=2&orgItemId=3");

		var cut = context.Render<PlansIndex>();

		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("a"), a => a.TextContent.Trim() == "Calling"));
		Assert.Equal([3, 7], fake.Calls.Single(c => c.Name == nameof(IMicrosoftTeamUsersController.GetTeamsUserPlans)).Args);
		var link = cut.FindAll("a").Single(a => a.TextContent.Trim() == "Calling").GetAttribute("href")!;
		Assert.StartsWith("organizations/teams/plans/edit?", link.TrimStart('/'));
		Assert.Contains("id=5", link, StringComparison.OrdinalIgnoreCase);
		Assert.Contains("orgItemId=3", link, StringComparison.OrdinalIgnoreCase);
	}

	[Fact]
	public async Task ARejectedUserPlanSave_ShowsAnErrorAndTheUserPageStaysUsable()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var plan = new TeamsUserPlanUi { Id = 5, PlanName = "Calling" };
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.GetTeamsUserGeneralSettings) => Task.FromResult(new TeamsUserUi { TeamsUserPlanId = 5, TeamsUserPlan = plan }),
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlans) => Task.FromResult(new[] { plan }),
			nameof(IMicrosoftTeamUsersController.SetTeamsUserPlan) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name == nameof(IOrganizationSharedController.GetUserGeneralSettings)
			? Task.FromResult(new OrganizationUserUi { DisplayName = "Ann" })
			: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<MicrosoftPolicies>();
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/organizations/teams/users/edit?id=11&userId=7&packageId=2&orgItemId=3");

		var cut = context.Render<UserEdit>();
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".submit-button-panel button[type=submit]").Count));
		// The second submit button is Save (the first is Save and Exit).
		await cut.FindAll(".submit-button-panel button[type=submit]")[1].ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[0], "error")));
		Assert.Equal([3, 11, 5], fake.Calls.Single(c => c.Name == nameof(IMicrosoftTeamUsersController.SetTeamsUserPlan)).Args);
		cut.WaitForAssertion(() => Assert.False(cut.FindAll(".submit-button-panel button[type=submit]")[1].HasAttribute("disabled")));
	}
}
