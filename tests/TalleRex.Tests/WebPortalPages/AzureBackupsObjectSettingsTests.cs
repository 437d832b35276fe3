using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The settings of one protected item of the Azure backups dashboard (part 001): the minimum SQL retention
/// is offered only for SQL databases, the edited value is what is sent, and a refused save shows an error, not
/// success.</summary>
public class AzureBackupsObjectSettingsTests
{
	[Fact]
	public async Task SqlRetentionOnlyForSqlDatabases_AndARefusedSaveShowsTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (azure, fake) = ControllerFake.Create<IAzureBackupsDashboardController>((name, args) => name switch
		{
			nameof(IAzureBackupsDashboardController.GetProtectedItemsSettings) => Task.FromResult(new AzureBackupsProtectedItemsSettingsUi { AzureId = (string)args[1]!, MinSqlRetentionDaysCount = 7 }),
			nameof(IAzureBackupsDashboardController.UpdateProtectedItemsSettings) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(azure);
		var cut = context.Render<ObjectSettings>();

		await cut.InvokeAsync(() => cut.Instance.Open(new AzureBackupReportObjectRow { OrgItemId = 4, AzureId = "vm-1", Type = AzureProtectedItemTypeUi.Vm }));
		Assert.Empty(cut.FindAll("input[type=number]"));

		await cut.InvokeAsync(() => cut.Instance.Open(new AzureBackupReportObjectRow { OrgItemId = 4, AzureId = "sql-1", Type = AzureProtectedItemTypeUi.SqlDatabase }));
		cut.Find("input[type=number]").Change("14");
		await cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Save")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAzureBackupsDashboardController.UpdateProtectedItemsSettings)));
		var sent = (AzureBackupsProtectedItemsSettingsUi)fake.Calls.Last().Args[0]!;
		Assert.Equal(("sql-1", 14), (sent.AzureId, sent.MinSqlRetentionDaysCount));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
	}
}
