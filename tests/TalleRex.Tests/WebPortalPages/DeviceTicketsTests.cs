using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The tickets tab of a device (053): the device's closed tickets stay hidden until the user asks to see
/// them, and Refresh asks the server to read the ticket source again.</summary>
public class DeviceTicketsTests
{
	[Fact]
	public async Task ClosedTicketsShowOnlyOnRequest_AndRefreshReadsTheSourceAgain()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name == nameof(IDevicesController.GetDeviceTickets)
			? Task.FromResult(new[]
			{
				new DeviceTicketInfoUi { TicketId = 101, Summary = "disk full", StatusName = "Open" },
				new DeviceTicketInfoUi { TicketId = 102, Summary = "no network", StatusName = "Closed", IsClosed = true },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(devices);

		var cut = context.Render<Tickets>(p => p.Add(x => x.DeviceId, 7));

		cut.WaitForAssertion(() => Assert.Contains("#101", cut.Markup));
		Assert.DoesNotContain("#102", cut.Markup);

		cut.Find("input[type=checkbox]").Change(true);
		cut.WaitForAssertion(() => Assert.Contains("#102", cut.Markup));

		cut.FindAll("a, button").First(b => b.TextContent.Trim() == "Refresh").Click();
		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count));
		Assert.Equal([new object?[] { 7, false }, new object?[] { 7, true }], fake.Calls.Select(c => c.Args));
	}
}
