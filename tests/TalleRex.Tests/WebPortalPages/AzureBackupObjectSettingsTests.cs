using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Azure backups dashboard's item settings dialog (part 001): an item's settings are read for its
/// organization and Azure id, the SQL retention field shows only for a SQL database, saving sends the settings as
/// edited, and when an item's settings fail to load the dialog keeps no earlier item's settings to save.</summary>
public class AzureBackupObjectSettingsTests
{
	[Fact]
	public async Task SqlItemsShowRetention_AndAFailedLoadLeavesNothingToSave()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var settings = new AzureBackupsProtectedItemsSettingsUi { ItemId = 3, AzureId = "sql-1", MinSqlRetentionDaysCount = 7 };
		var (backups, fake) = ControllerFake.Create<IAzureBackupsDashboardController>((name, args) => name switch
		{
			nameof(IAzureBackupsDashboardController.GetProtectedItemsSettings) => (string)args[1]! == "sql-1"
				? Task.FromResult(settings)
				: Task.FromException<AzureBackupsProtectedItemsSettingsUi>(new InvalidOperationException("gone")),
			nameof(IAzureBackupsDashboardController.UpdateProtectedItemsSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(backups);

		var cut = context.Render<ObjectSettings>();
		await cut.InvokeAsync(() => cut.Instance.Open(new AzureBackupReportObjectRow { OrgItemId = 5, AzureId = "sql-1", Type = AzureProtectedItemTypeUi.SqlDatabase }));
		Assert.Equal([5, "sql-1"], fake.Calls[0].Args);
		var retention = cut.FindComponent<NumberInput<int?>>();
		await cut.InvokeAsync(() => retention.Instance.ValueChanged.InvokeAsync(30));
		cut.Find(".modal-footer button").Click();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAzureBackupsDashboardController.UpdateProtectedItemsSettings)));
		Assert.Same(settings, fake.Calls.Last().Args[0]);
		Assert.Equal(30, settings.MinSqlRetentionDaysCount);

		await cut.InvokeAsync(() => cut.Instance.Open(new AzureBackupReportObjectRow { OrgItemId = 5, AzureId = "vm-2", Type = AzureProtectedItemTypeUi.Vm }));
		cut.Render();
		Assert.Empty(cut.FindComponents<NumberInput<int?>>());
		Assert.Empty(cut.FindAll("form"));
		Assert.True(cut.Find(".modal-footer button").HasAttribute("disabled"));
	}
}
