using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's network telemetry (part 053): the last hour's preloaded readings give one chart per adapter,
/// by name, in KB/s, an adapter missing from a reading counting as 0 there so every chart keeps one point per time.</summary>
public class NetworkTelemetryTests
{
	[Fact]
	public async Task EachAdapterGetsItsOwnChart_WithAPointForEveryReading()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<TelemetryDetailChart>();
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => throw new InvalidOperationException(name));
		context.Services.AddSingleton(devices);
		var start = new DateTime(2026, 12, 1, 8, 0, 0, DateTimeKind.Utc);
		TelemetryInfoUi[] preloaded =
		[
			new TelemetryInfoUi { Date = start.AddMinutes(5), Network = [new NetworkInfoUi { Name = "eth0", ReceivedBytesPerSec = 3072 * 1024, SentBytesPerSec = 1024 }, new NetworkInfoUi { Name = "wlan0", ReceivedBytesPerSec = 4096 }] },
			new TelemetryInfoUi { Date = start, Network = [new NetworkInfoUi { Name = "eth0", ReceivedBytesPerSec = 2048, SentBytesPerSec = 512 }] },
		];

		var cut = context.Render<NetworkTelemetry>(p => p.Add(x => x.DeviceId, 4).Add(x => x.PreloadedData, preloaded));

		var charts = cut.FindComponents<Stub<TelemetryDetailChart>>().Select(s => s.Instance.Parameters).ToList();
		Assert.Equal(["eth0", "wlan0"], charts.Select(c => c.Get(x => x.Title)));
		Assert.Equal([2d, 3072d], charts[0].Get(x => x.Points));
		Assert.Equal([0.5, 1d], charts[0].Get(x => x.Points2));
		Assert.Equal([0d, 4d], charts[1].Get(x => x.Points));
		Assert.Empty(fake.Calls);
	}
}
