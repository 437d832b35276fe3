using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Client.Shared.Reports;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The devices' policy report dialog (053): "All customers" stays first before the organizations by name,
/// the stored organization id opens as its organization's entry, and the entry picked is saved back as that
/// organization's id, or as an empty id for all customers.</summary>
public class PolicyReportTests
{
	[Fact]
	public async Task TheStoredOrganizationIsShown_AndThePickedOneIsSavedByItsId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<ReportSchedule<WindowsAgentPolicyReport>>();
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { PackageId = 4, UserId = 12 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAzureDashboardController>((name, _) => name switch
		{
			nameof(IAzureDashboardController.GetAllHostedOrganizations) => Task.FromResult(new[]
			{
				new OrgUi { Name = "Zeta", OrganizationId = "zeta", OrgItemId = 3 },
				new OrgUi { Name = "Alpha", OrganizationId = "alpha", OrgItemId = 1 },
				new OrgUi { Name = "Beta", OrganizationId = "beta", OrgItemId = 7 },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<INotificationGroupsController>((_, _) => Task.FromResult(new TablePagedDataUi<NotificationGroupUi>())).Controller);
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetWindowsAgentPolicyReportSchedule) => Task.FromResult<WindowsAgentPolicyReport?>(new WindowsAgentPolicyReport { OrganizationId = "beta", Email = "ops@example.org" }),
			nameof(IDevicesController.SaveWindowsAgentPolicyReport) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		var cut = context.Render<PolicyReport>();

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		var organizations = cut.FindComponents<DropdownSelector<int>>().Single(d => !d.Instance.Multiple);
		Assert.Equal([0, 1, 7, 3], organizations.Instance.Items.Select(i => i.Key));
		Assert.Equal(7, organizations.Instance.SelectedValue);

		await Save(cut, organizations, 3);
		Assert.Equal(4, fake.Calls.Last().Args[0]);
		Assert.Equal("zeta", ((WindowsAgentPolicyReport)fake.Calls.Last().Args[1]!).OrganizationId);

		await Save(cut, organizations, 0);
		Assert.Equal("", ((WindowsAgentPolicyReport)fake.Calls.Last().Args[1]!).OrganizationId);
	}

	private static async Task Save(IRenderedComponent<PolicyReport> cut, IRenderedComponent<DropdownSelector<int>> organizations, int orgItemId)
	{
		await cut.InvokeAsync(() => organizations.Instance.SelectedValueChanged.InvokeAsync(orgItemId));
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Button.Save")).Click();
	}
}
