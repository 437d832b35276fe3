using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Dashboards;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A space's bandwidth details (072): the report is asked for the period that the address gives as ticks,
/// the page shows the report's total, and the target server shows only when the space's info allows it.</summary>
public class BandwidthDashboardDetailsTests
{
	[Fact]
	public async Task TheReportCoversTheAddressesPeriod_AndShowsItsTotal()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var start = new DateTime(2026, 3, 1);
		var end = new DateTime(2026, 3, 31);
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetReportSystemInfo) => Task.FromResult(new ReportSystemInfoUi { UserName = "ann", ServerInfoVisible = false, ServerName = "web-01" }),
			nameof(IReportsController.GetBandwidthDetailsReport) => Task.FromResult(new BandwidthDetailsReportUi
			{
				BandwidthTotal = 321,
				Rows = [new BandwidthDetailsReportRowUi { Resource = "site.test", MegaBytesTotal = 321 }]
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>()
			.NavigateTo($"/?packageId=5&userId=2&startDate={start.Ticks}&endDate={end.Ticks}");
		var cut = context.Render<BandwidthDashboardDetails>();

		cut.WaitForAssertion(() => Assert.Contains("site.test", cut.Markup));
		var call = fake.Calls.Single(c => c.Name == nameof(IReportsController.GetBandwidthDetailsReport));
		Assert.Equal(new object?[] { 5, start, end }, call.Args);
		Assert.Contains("321 lblMB", cut.FindAll("strong").Select(s => s.TextContent.Trim()));
		Assert.DoesNotContain("web-01", cut.Markup);
	}
}
