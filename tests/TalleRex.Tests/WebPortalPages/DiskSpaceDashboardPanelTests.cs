using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.DiskSpaceDashboard;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The disk space dashboard panel (053): outside a customer's scope, a space's view link opens the
/// customer edit page when it has no sub-spaces, and the reseller edit page when it has some.</summary>
public class DiskSpaceDashboardPanelTests
{
	[Fact]
	public async Task ASpaceWithoutSubSpaces_OpensTheCustomerEdit_AndOneWithSubSpacesTheEdit()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var rows = new[]
		{
			new DiskSpaceReportUi { PackageID = 4, PackageName = "leaf-space", PackagesNumber = 0, Username = "u1", UserID = 7 },
			new DiskSpaceReportUi { PackageID = 5, PackageName = "parent-space", PackagesNumber = 3, Username = "u2", UserID = 7 },
		};
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetPackagesDiskSpacePaged) => Task.FromResult(rows),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<DiskSpaceDashboardPanel>(p => p.Add(x => x.UserId, 7).Add(x => x.PackageId, 0));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));

		cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("leaf-space")).QuerySelector("i.fa-eye")!.ParentElement!.Click();
		Assert.EndsWith("dashboards/diskspace-dashboard/details?packageId=4", navigation.Uri, StringComparison.OrdinalIgnoreCase);
		cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("parent-space")).QuerySelector("i.fa-eye")!.ParentElement!.Click();
		Assert.EndsWith("dashboards/diskspace-dashboard/details?packageId=5", navigation.Uri, StringComparison.OrdinalIgnoreCase);
		Assert.Equal(7, (int)fake.Calls.Single().Args[0]!);
	}
}
