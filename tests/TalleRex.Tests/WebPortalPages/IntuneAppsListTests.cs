using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Intune apps assigned to a user, policy or device setting (part 053): the choice offers the
/// organization's apps not yet assigned, an app still syncing to the organization only as disabled, and an added
/// app joins the assigned list and leaves the choice.</summary>
public class IntuneAppsListTests
{
	[Fact]
	public async Task OnlyUnassignedOrganizationAppsCanBeAdded_AndAnAddedAppLeavesTheChoice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IApplicationsController>((name, _) => name switch
		{
			nameof(IApplicationsController.GetOrgIntuneApps) => Task.FromResult(new List<IntuneAppOrgUi>
			{
				new() { Id = 1, IntuneAppId = 10 }, new() { Id = 2, IntuneAppId = 11 },
			}),
			nameof(IApplicationsController.GetIntuneApps) => Task.FromResult(new List<IntuneAppUi>
			{
				new() { Id = 10, Name = "Edge" }, new() { Id = 11, Name = "Teams", Publisher = "Microsoft" }, new() { Id = 12, Name = "Zoom" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var assigned = new List<IntuneAppOrgUi> { new() { Id = 1, IntuneAppId = 10 } };

		var cut = context.Render<IntuneAppsList>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.AssignedOrgApps, assigned));
		IRenderedComponent<DropdownSelector<int>> Choice() => cut.FindComponent<DropdownSelector<int>>();
		cut.WaitForAssertion(() => Assert.Equal([(11, "Teams (Microsoft)", false), (12, "Zoom", true)], Choice().Instance.Items.Select(i => (i.Key, i.Label, i.Disabled))));
		Assert.Contains("Edge", cut.Find(".intune-apps-table-group").TextContent);

		await cut.InvokeAsync(() => Choice().Instance.SelectedValuesChanged.InvokeAsync([11, 12]));
		await cut.FindAll("button").First(b => b.TextContent.Contains("Button_Add")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal([(12, "Zoom", true)], Choice().Instance.Items.Select(i => (i.Key, i.Label, i.Disabled))));
		Assert.Equal([10, 11], assigned.Select(a => a.IntuneAppId));
		Assert.Contains("Teams", cut.Find(".intune-apps-table-group").TextContent);
	}
}
