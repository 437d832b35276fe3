using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Reports;
using TalleRex.Core.WebPortal.Client.Pages.Reports.Components;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A hosting space's disk space details (part 009): asks for the report of the space in the query and shows
/// each size up to 1024 MB in MB, a larger one in GB, and nothing at all as 0 MB.</summary>
public class DiskSpaceReportDetailsTests
{
	[Fact]
	public async Task SizesUpTo1024MbShowInMb_LargerOnesInGb()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetDiskSpaceDetailsReport) => Task.FromResult(new DiskSpaceDetailsReportUi
			{
				DiskSpaceTotal = 3072,
				Rows =
				[
					new DiskSpaceDetailsReportRowUi { Resource = "Web", Diskspace = 1024 },
					new DiskSpaceDetailsReportRowUi { Resource = "Mail", Diskspace = 2048 },
					new DiskSpaceDetailsReportRowUi { Resource = "Ftp", Diskspace = 0 },
				]
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);
		context.ComponentFactories.AddStub<ReportSystemInfo>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("dashboards/diskspace-dashboard/details?packageId=6&userId=3");

		var cut = context.Render<DiskSpaceReportPackageDetails>();

		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
		Assert.Equal([6], fake.Calls.Single().Args);
		Assert.Equal(["1024 lblMB", "2 lblGB", "0 lblMB"], cut.FindAll("tbody tr span[title]").Select(s => s.TextContent.Trim()));
		Assert.Equal("3 lblGB", cut.Find("div > strong").TextContent.Trim());
	}
}
