using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Veeam backups report notifications (part 001): the edited settings are sent for the dashboard's user,
/// and a refused save shows an error, not success, and leaves Save usable for another try.</summary>
public class VeeamBackupsNotificationSettingsTests
{
	[Fact]
	public async Task TheEditedSettingsAreSent_AndARefusalShowsTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (veeam, fake) = ControllerFake.Create<IVeeamBackupsDashboardController>((name, _) => name switch
		{
			nameof(IVeeamBackupsDashboardController.GetNotificationSettings) => Task.FromResult(new BackupReportNotificationSettingsUi { Enabled = true, Email = "old@space.test", Error = true }),
			nameof(IVeeamBackupsDashboardController.SetNotificationSettings) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(veeam);
		var cut = context.Render<NotificationSettings>(p => p.Add(x => x.UserId, 7));

		await cut.InvokeAsync(cut.Instance.Open);
		Assert.Equal(7, fake.Calls.Single().Args[0]);
		cut.Find("input[type=text]").Change("ops@space.test");
		await SaveButton(cut).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVeeamBackupsDashboardController.SetNotificationSettings)));
		var save = fake.Calls.Single(c => c.Name == nameof(IVeeamBackupsDashboardController.SetNotificationSettings));
		Assert.Equal(7, save.Args[0]);
		var sent = (BackupReportNotificationSettingsUi)save.Args[1]!;
		Assert.Equal(("ops@space.test", true, true), (sent.Email, sent.Enabled, sent.Error));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
		cut.WaitForAssertion(() => Assert.False(SaveButton(cut).HasAttribute("disabled")));
	}

	private static AngleSharp.Dom.IElement SaveButton(IRenderedComponent<NotificationSettings> cut) =>
		cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Save"));
}
