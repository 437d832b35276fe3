using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's DEX trends tab (053): the days are charted in date order without the suppressed ones, a day
/// without a drive reading carries the last known free space forward, and the suppressed days are counted below.</summary>
public class DeviceTrendsTests
{
	[Fact]
	public async Task DaysAreChartedInOrder_WithoutSuppressedOnes_CarryingTheDriveReadingForward()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<TelemetryDetailChart>(ps => $"<p class=\"chart\" title=\"{ps.Get(x => x.Title)}\" data-dates=\"{string.Join(",", ps.Get(x => x.Dates)!.Select(d => d.Day))}\">{string.Join(",", ps.Get(x => x.Points)!)}</p>");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDeviceStatsYearly) => Task.FromResult<DeviceStatsYearlyUi?>(new DeviceStatsYearlyUi
			{
				Daily =
				[
					new() { DateUtc = new DateTime(2026, 3, 3), ScoreOverall = 70 },
					new() { DateUtc = new DateTime(2026, 3, 1), ScoreOverall = 80 },
					new() { DateUtc = new DateTime(2026, 3, 4), ScoreOverall = 10, Suppressed = true, WorstDriveFreePercent = 5 },
					new() { DateUtc = new DateTime(2026, 3, 2), ScoreOverall = 90, WorstDriveFreePercent = 40 },
				],
				ByMonth = [],
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		var cut = context.Render<DeviceTrends>(p => p.Add(x => x.DeviceId, 11));

		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("p.chart").Count));
		var charts = cut.FindAll("p.chart").ToDictionary(c => c.GetAttribute("title")!);
		Assert.Equal("80,90,70", charts["Chart.Score"].TextContent);
		Assert.Equal("1,2,3", charts["Chart.Score"].GetAttribute("data-dates"));
		Assert.Equal("0,40,40", charts["Chart.DriveFree"].TextContent);
		Assert.Single(cut.FindAll(".device-trends__coverage span"));
		Assert.Equal(11, fake.Calls.Single().Args[0]);
	}
}
