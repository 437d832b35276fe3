using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's negative experiences tab (053): a start date after the end date pulls the end up to it, so the
/// range asked for stays ordered, and the dates are sent only when Display is pressed.</summary>
public class NegativeExperiencesTests
{
	[Fact]
	public async Task AStartAfterTheEnd_PullsTheEndUp_AndDisplaySendsTheRange()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDeviceDexEventsPaged) => Task.FromResult(new TablePagedDataUi<DeviceDexEventUi> { Data = [], Total = 0 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);

		var cut = context.Render<NegativeExperiences>(p => p.Add(x => x.DeviceId, 11).Add(x => x.OrgItemId, 3));
		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var dates = cut.FindComponents<DateInput>();
		await cut.InvokeAsync(() => dates[1].Instance.ValueChanged.InvokeAsync(new DateTime(2026, 3, 1, 10, 0, 0)));
		await cut.InvokeAsync(() => dates[0].Instance.ValueChanged.InvokeAsync(new DateTime(2026, 3, 5, 8, 0, 0)));
		Assert.Single(fake.Calls);

		await cut.FindAll("button").First(b => b.TextContent.Contains("DisplayRecords")).ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(2, fake.Calls.Count));
		var filter = Assert.IsType<DeviceDexEventsPagedFilter>(fake.Calls[1].Args[0]);
		Assert.Equal(11, filter.DeviceId);
		Assert.Equal(new DateTime(2026, 3, 5, 8, 0, 0), filter.StartDate.DateTime);
		Assert.Equal(filter.StartDate, filter.EndDate);
	}
}
