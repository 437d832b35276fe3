using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The users list's change service plans page: each selected user's licences with a switch per plan; Apply
/// sends one "item|account|offer|plan|enabled" action per plan switched (none for those left), then returns to the users list.</summary>
public class ChangeUsersServicePlansPageTests
{
	private static readonly Guid Exo = Guid.NewGuid(), Teams = Guid.NewGuid(), Flow = Guid.NewGuid();

	[Fact]
	public async Task Apply_sends_only_the_switched_plans_and_returns_to_the_users_list()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (licenses, fake) = ControllerFake.Create<IChangeO365LicensesController>((name, args) => name switch
		{
			nameof(IChangeO365LicensesController.GetExchangeAccount) => Task.FromResult(new ExchangeAccountUi { DisplayName = $"user {args[1]}", IsO365Account = true }),
			nameof(IChangeO365LicensesController.ApplyServicePlansChanges) => Task.FromResult(0),
			_ => throw new InvalidOperationException(name)
		});
		var (office365, _) = ControllerFake.Create<IUserOffice365LicensesController>((name, args) => name switch
		{
			nameof(IUserOffice365LicensesController.GetAssignedLicenses) => Task.FromResult(new OrgUserOffice365Model
			{
				LicensesDataSource = (int)args[2]! == 7
					? [new() { Id = 1, OfferId = "E3", Name = "E3", ServicePlans = [new() { ServicePlanId = Exo, ServicePlanName = "EXCHANGE", IsInUse = true }, new() { ServicePlanId = Teams, ServicePlanName = "TEAMS1", IsInUse = true }] }]
					: [new() { Id = 2, OfferId = "FLOW", Name = "Flow", ServicePlans = [new() { ServicePlanId = Flow, ServicePlanName = "FLOW_P2", IsInUse = false }] }]
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(licenses);
		context.Services.AddSingleton(office365);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/organization/active-users/change-users-service-plans?orgItemId=12&packageId=2&accountIds=7,8");

		var cut = context.Render<ChangeUsersServicePlans>();
		cut.WaitForAssertion(() => Assert.Contains("user 8", cut.Markup));
		cut.Find($"input[id='plan7_1_{Teams}']").Change(false);
		cut.Find($"input[id='plan8_2_{Flow}']").Change(true);
		await cut.FindAll("button").First(b => b.TextContent.Contains("Apply Changes")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IChangeO365LicensesController.ApplyServicePlansChanges)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IChangeO365LicensesController.ApplyServicePlansChanges)).Args;
		Assert.Equal(12, (int)sent[0]!);
		Assert.Equal([$"12|7|E3|{Teams}|False", $"12|8|FLOW|{Flow}|True"], (string[])sent[1]!);
		Assert.Contains("packageId=2", navigation.Uri);
		Assert.DoesNotContain("change-users-service-plans", navigation.Uri);
	}
}
