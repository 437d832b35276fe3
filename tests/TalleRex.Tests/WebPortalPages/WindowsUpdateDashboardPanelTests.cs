using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The general Windows Update dashboard (part 053): its counts are asked for all customers with the stored
/// quality thresholds and the picked OS types, and picking a customer asks for that customer's counts with every
/// filter cleared.</summary>
public class WindowsUpdateDashboardPanelTests
{
	[Fact]
	public async Task APickedOsTypeIsSent_AndPickingACustomerClearsIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin" })).Controller);
		var (dashboard, fake) = ControllerFake.Create<IWindowsUpdateDashboardController>((name, _) => name switch
		{
			nameof(IWindowsUpdateDashboardController.GetQualityThresholds) => Task.FromResult(new WudQualityThresholdsUi { CurrentMaxDays = 10, ExposedMaxDays = 20 }),
			nameof(IWindowsUpdateDashboardController.GetOrgsWithAgentDevices) => Task.FromResult(new[] { new WudOrgUi { OrgItemId = 5, Name = "Contoso" } }),
			nameof(IWindowsUpdateDashboardController.GetUpdateAggregates) => Task.FromResult(new WudAggregatesUi()),
			nameof(IWindowsUpdateDashboardController.GetDevicesForOrgPaged) => Task.FromResult(new TablePagedDataUi<WudDeviceUi> { Data = [], Total = 0 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(dashboard);
		WudAggregatesRequest LastRequest() => (WudAggregatesRequest)fake.Calls.Last(c => c.Name == nameof(IWindowsUpdateDashboardController.GetUpdateAggregates)).Args[0]!;

		var cut = context.Render<WindowsUpdateDashboardPanel>(p => p.Add(x => x.UserId, 3));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IWindowsUpdateDashboardController.GetUpdateAggregates)));
		Assert.Equal((0, 3, 10, 20), (LastRequest().OrgItemId, LastRequest().UserId, LastRequest().QualityCurrentMaxDays, LastRequest().QualityExposedMaxDays));

		await cut.FindAll("span").First(s => s.TextContent == "OS Type").ParentElement!.QuerySelector("button")!.ClickAsync(new());
		await cut.FindAll("div[style*='cursor:pointer']").First(d => d.TextContent.Trim() == "Windows 11").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal(["Windows 11"], LastRequest().OsTypes));

		await cut.InvokeAsync(() => cut.FindComponent<Select2<Select2Item, int>>().Instance.SelectedValueChanged.InvokeAsync(5));
		cut.WaitForAssertion(() => Assert.Equal(5, LastRequest().OrgItemId));
		Assert.Empty(LastRequest().OsTypes);
		Assert.Equal((10, 20), (LastRequest().QualityCurrentMaxDays, LastRequest().QualityExposedMaxDays));
	}
}
