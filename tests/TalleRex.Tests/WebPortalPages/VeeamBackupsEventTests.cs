using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Menu;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A Veeam backups dashboard event (001): a job's event opens the job, a machine's or a category's event the
/// day's objects.</summary>
public class VeeamBackupsEventTests
{
	[Theory]
	[InlineData("Job", false)]
	[InlineData("VM", true)]
	[InlineData("Category", true)]
	public async Task TheEvent_OpensTheJobOrTheDaysObjects(string reportType, bool details)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((name, _) => name == nameof(IMenuController.GetDefaults)
			? Task.FromResult(new MenuDefaults { UserId = 3 })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IVeeamBackupsDashboardController>((name, _) => throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<EventDetails>();
		context.ComponentFactories.AddStub<EventJob>();

		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo("/dashboards/veeam-backup-dashboard/event?id=2026-03-05%7C&reportType=" + reportType);

		var cut = context.Render<Event>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("a, button")));
		Assert.Equal(details, cut.HasComponent<Stub<EventDetails>>());
		Assert.Equal(!details, cut.HasComponent<Stub<EventJob>>());
	}
}
