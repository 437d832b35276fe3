using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Server.Controllers.Dashboards;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Microsoft 365 backup report of a day asks for all objects when no result or category is
/// chosen, and for the chosen ones by name otherwise.
/// </summary>
public class VeeamO365BackupsControllerTests
{
	[Fact]
	public async Task Report_filters_left_open_stay_open_and_chosen_ones_go_by_name()
	{
		var fakes = new OrganizationServiceFakes().On("GetVeeamO365ReportObjectsByDate", Array.Empty<VeeamO365ReportObjectRow>());
		var controller = new VeeamO365BackupsController(fakes.Provider, null!);
		var day = new DateTime(2026, 3, 2);

		await controller.GetReportObjects(7, day, null, null);
		await controller.GetReportObjects(7, day, BackupReportEventResultTypeUi.Error, BackupReportObjectCategoryUi.RestorePointError);

		var calls = fakes.Calls.Where(c => c.Name == "GetVeeamO365ReportObjectsByDate").Select(c => c.Args).ToArray();
		// No filter: neither the first result (Success) nor the first category (None) is asked for.
		Assert.Equal(new object?[] { 7, day, null, null }, calls[0]);
		// The category's flag value (4) is not the server's (3): the name decides.
		Assert.Equal(new object?[] { 7, day, BackupReportObjectResult.Error, BackupReportObjectCategory.RestorePointError }, calls[1]);
	}
}
