using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.BandwidthDashboard;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The bandwidth dashboard panel (053, shown by 001's and 072's dashboards): a space's allocated
/// bandwidth shows as "Unlimited" when its quota is -1 and as the number otherwise.</summary>
public class BandwidthDashboardPanelTests
{
	[Fact]
	public async Task AnUnlimitedQuota_ShowsUnlimited_AndALimitedOneItsNumber()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var rows = new[]
		{
			new BandwidthReportUi { PackageID = 1, PackageName = "space-unlimited", QuotaValue = -1, Username = "u1", UserID = 7 },
			new BandwidthReportUi { PackageID = 2, PackageName = "space-limited", QuotaValue = 4096, Username = "u2", UserID = 7 },
		};
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetPackagesBandwidthPaged) => Task.FromResult(rows),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);

		var cut = context.Render<BandwidthDashboardPanel>(p => p.Add(x => x.UserId, 7).Add(x => x.PackageId, 0));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
		var cells = cut.FindAll("tbody tr").Select(r => r.TextContent).ToList();
		Assert.Contains("Unlimited", cells.Single(c => c.Contains("space-unlimited")));
		Assert.DoesNotContain("-1", cells.Single(c => c.Contains("space-unlimited")));
		Assert.Contains("4096", cells.Single(c => c.Contains("space-limited")));
		Assert.DoesNotContain("Unlimited", cells.Single(c => c.Contains("space-limited")));
		Assert.Equal(7, (int)fake.Calls.Single().Args[0]!);
	}
}
