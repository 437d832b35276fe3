using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Teams user plans table (part 053): the organization's default is the plan last picked in the table
/// (the incoming default until then), and outside the admin view a plan that the server calls a system plan is not
/// deleted.</summary>
public class TeamsPlansTableTests
{
	[Fact]
	public async Task ThePickedPlanBecomesTheDefault_AndASystemPlanIsNotDeleted()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var (teams, fake) = ControllerFake.Create<IMicrosoftTeamUsersController>((name, _) => name switch
		{
			nameof(IMicrosoftTeamUsersController.SetOrganizationDefaultTeamsUserPlan) => Task.FromResult(0),
			nameof(IMicrosoftTeamUsersController.GetTeamsUserPlan) => Task.FromResult(new TeamsUserPlanUi { Id = 8, PlanType = TeamsUserPlanTypeUi.OrganizationDefault }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(teams);
		var plans = new SimpleTablePagedData<TeamsUserPlanUi>
		{
			Data =
			[
				new TeamsUserPlanUi { Id = 7, PlanName = "Standard", IsDefault = true },
				new TeamsUserPlanUi { Id = 8, PlanName = "Calling" },
			],
			Total = 2
		};

		var cut = context.Render<PlansTable>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.Plans, plans));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("input[type=radio]").Count));
		Assert.True(cut.FindAll("input[type=radio]")[0].HasAttribute("checked"));
		await cut.FindAll("input[type=radio]")[1].ChangeAsync(new() { Value = "True" });
		await cut.FindAll("button").First(b => b.TextContent.Contains("SetDefaultPlan")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoftTeamUsersController.SetOrganizationDefaultTeamsUserPlan)));
		Assert.Equal([4, 8], fake.Calls.Single(c => c.Name == nameof(IMicrosoftTeamUsersController.SetOrganizationDefaultTeamsUserPlan)).Args);

		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		await cut.FindAll(".fa-trash-alt")[1].ParentElement!.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IMicrosoftTeamUsersController.GetTeamsUserPlan)));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IMicrosoftTeamUsersController.DeleteTeamsUserPlan));
		cut.WaitForAssertion(() => Assert.Contains("error", context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0])));
		Assert.Equal(2, plans.Data.Length);
	}
}
