using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's memory telemetry (part 053): the day's preloaded readings (one per time) warn of paging when
/// their mean paging use passes 85%, and another period is fetched, where a reading without paging data counts as
/// 0% and the mean falls below the warning.</summary>
public class MemoryTelemetryTests
{
	[Fact]
	public async Task AHighMeanPagingUseWarns_AndAFetchedPeriodWithGapsDoesNot()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<TelemetryDetailChart>();
		var start = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetTelemetry) => Task.FromResult(new[]
			{
				new TelemetryInfoUi { Date = start, PagingFile = new PagingFileInfoUi { UsagePercent = 90 } },
				new TelemetryInfoUi { Date = start.AddHours(1) },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		TelemetryInfoUi[] preloaded =
		[
			new TelemetryInfoUi { Date = start.AddHours(1), PagingFile = new PagingFileInfoUi { UsagePercent = 95 } },
			new TelemetryInfoUi { Date = start, PagingFile = new PagingFileInfoUi { UsagePercent = 90 } },
			new TelemetryInfoUi { Date = start, PagingFile = new PagingFileInfoUi { UsagePercent = 10 } },
		];

		var cut = context.Render<MemoryTelemetry>(p => p.Add(x => x.DeviceId, 4).Add(x => x.PreloadedData, preloaded));

		cut.WaitForAssertion(() => Assert.Contains("PagingWarningPrefix", cut.Find(".alert-warning").TextContent));
		Assert.Empty(fake.Calls);

		await cut.InvokeAsync(() => cut.FindComponent<TelemetryDropDown>().Instance.SelectedTelemetryPeriodChanged.InvokeAsync(TelemetryPeriod.LastWeek));

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindComponents<Stub<TelemetryDetailChart>>()));
		Assert.Empty(cut.FindAll(".alert-warning"));
		Assert.Equal(new object?[] { 4, TelemetryPeriod.LastWeek }, Assert.Single(fake.Calls).Args);
	}
}
