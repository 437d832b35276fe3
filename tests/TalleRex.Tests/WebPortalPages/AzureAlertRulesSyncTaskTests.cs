using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure alert rules sync task form (part 052): the organizations of the menu's package are offered by
/// name with their organization item id as value, the stored item id is picked again, and the picked one is saved
/// with the e-mail to notify.</summary>
public class AzureAlertRulesSyncTaskTests
{
	[Fact]
	public async Task OrganizationsAreOfferedByName_AndTheStoredItemIdIsSavedBack()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { PackageId = 4 })).Controller);
		var (azure, fake) = ControllerFake.Create<IAzureDashboardController>((name, _) => name switch
		{
			nameof(IAzureDashboardController.GetAllHostedOrganizations) => Task.FromResult(new[]
			{
				new OrgUi { Name = "Zeta", OrgItemId = 30 },
				new OrgUi { Name = "Alpha", OrgItemId = 1200 },
				new OrgUi { Name = "Beta", OrgItemId = 7 },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(azure);
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		var cut = context.Render<AzureAlertRulesSync>();

		await cut.InvokeAsync(() => cut.Instance.SetParametersAsync(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "ORGANIZATION_ITEM_ID", ParameterValue = "30" },
			new ScheduleTaskParameterInfoUi { ParameterId = "EMAIL_ADDRESS_TO_NOTIFY", ParameterValue = "ops@example.org" },
		]));

		Assert.Equal(new object?[] { 4, true }, Assert.Single(fake.Calls).Args);
		var select = cut.FindComponent<Select2<Select2Item, int>>();
		Assert.Equal(["Alpha", "Beta", "Zeta"], select.Instance.Items!.Select(i => i.Text));
		Assert.Equal(["1200", "7", "30"], select.Instance.Items!.Select(i => i.Value));
		Assert.Equal(30, select.Instance.SelectedValue);

		await cut.InvokeAsync(() => select.Instance.SelectedValueChanged.InvokeAsync(1200));
		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("1200", parameters["ORGANIZATION_ITEM_ID"]);
		Assert.Equal("ops@example.org", parameters["EMAIL_ADDRESS_TO_NOTIFY"]);
	}
}
