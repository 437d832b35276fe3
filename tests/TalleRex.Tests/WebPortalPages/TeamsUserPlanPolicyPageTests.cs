using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Users;
using TeamsUserPlanPolicyIndex = TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TeamsUserPlanPolicy.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Teams user-plan policy page (016): a new plan is saved for the page's user, of the type that the
/// signed-in administrator gives (its own licence).</summary>
public class TeamsUserPlanPolicyPageTests
{
	[Fact]
	public async Task ANewPlan_IsSavedForTheUser()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlans) => Task.FromResult(Array.Empty<TeamsUserPlanUi>()),
			nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		context.Services.AddSingleton(ControllerFake.Create<IHomeController>((_, _) => Task.FromResult(new UserPeerEditDetailsModel { RoleId = UserRoleUi.Administrator })).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5");
		var cut = context.Render<TeamsUserPlanPolicyIndex>();

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll("form")));
		cut.Find("form input[type=text]").Change("Calling");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan)));
		var plan = Assert.IsType<TeamsUserPlanUi>(fake.Calls.Single(c => c.Name == nameof(IMicrosoftTeamUsersController.AddOrUpdateTeamsUserPlan)).Args[0]);
		Assert.Equal(5, plan.CustomerId);
		Assert.Equal("Calling", plan.PlanName);
		Assert.Equal(TeamsUserPlanTypeUi.MyLicense, plan.PlanType);
	}
}
