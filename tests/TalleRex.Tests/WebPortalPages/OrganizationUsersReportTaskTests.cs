using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization reports task form (part 052): the organizations of the menu's package are offered by
/// name, leaving out those without an organization id, and a schedule with no stored organization takes the first
/// of them.</summary>
public class OrganizationUsersReportTaskTests
{
	[Fact]
	public async Task OrganizationsWithoutIdAreLeftOut_AndTheFirstByNameIsTheDefault()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { PackageId = 4 })).Controller);
		var (azure, fake) = ControllerFake.Create<IAzureDashboardController>((name, _) => name switch
		{
			nameof(IAzureDashboardController.GetAllHostedOrganizations) => Task.FromResult(new[]
			{
				new OrgUi { Name = "Zeta", OrganizationId = "zeta" },
				new OrgUi { Name = "Alpha", OrganizationId = "" },
				new OrgUi { Name = "Beta", OrganizationId = "beta" },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(azure);
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		var cut = context.Render<OrganizationUsersReport>();

		await cut.InvokeAsync(() => cut.Instance.SetParametersAsync(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "EMAIL", ParameterValue = "ops@example.org" },
		]));

		Assert.Equal(new object?[] { 4, true }, Assert.Single(fake.Calls).Args);
		Assert.Equal(["beta", "zeta"], cut.FindComponent<DropdownSelector<string>>().Instance.Items.Select(i => i.Key));
		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("beta", parameters["ORGANIZATION_ID"]);
		Assert.Equal("ops@example.org", parameters["EMAIL"]);
	}
}
