using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Server.Controllers.Dashboards;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Windows Update dashboard asks for a page of devices with a page size of 25 by default and the
/// status filter on the feature axis, and shows each device's statuses and the days since its last update.
/// </summary>
public class WindowsUpdateDashboardControllerTests
{
	[Fact]
	public async Task A_page_request_defaults_its_size_and_filters_by_feature_status_and_rows_show_status_and_age()
	{
		var fakes = new OrganizationServiceFakes().On("GetDashboardDevicesPaged", new DeviceUpdateDiagnosticsResult
		{
			Count = 40,
			Items =
			[
				new DeviceUpdateDiagnostic { Name = "pc1", DashboardFeatureStatus = WindowsUpdateDashboardStatus.FeatureExposed, DateOfLastWindowsUpdate = DateTime.UtcNow.AddDays(-3).AddHours(-1) },
				new DeviceUpdateDiagnostic { DashboardQualityStatus = WindowsUpdateDashboardStatus.FeatureCritical },
			]
		});
		var controller = new WindowsUpdateDashboardController(fakes.Provider);

		var page = await controller.GetDevicesForOrgPaged(new WudDevicesPagedRequest { PageSize = 0, StatusFilter = WudStatus.Critical });

		var filter = (UpdateDashboardFilter)fakes.ArgsOf("GetDashboardDevicesPaged")[0];
		Assert.Equal(25, filter.PageSize);
		Assert.Equal(WindowsUpdateDashboardStatus.FeatureCritical, filter.StatusFilter);
		Assert.Equal(40, page.Total);

		// Each status shows as its own kind; no status is unknown; a missing name is empty and the age is in whole days.
		var (first, second) = (page.Data[0], page.Data[1]);
		Assert.Equal((WudStatus.Exposed, WudStatus.Unknown, 3), (first.FeatureStatus, first.QualityStatus, first.DaysSinceUpdate));
		Assert.Equal((WudStatus.Unknown, WudStatus.Critical, "", (int?)null), (second.FeatureStatus, second.QualityStatus, second.Name, second.DaysSinceUpdate));

		// No filter asks for all statuses.
		fakes.Calls.Clear();
		await controller.GetDevicesForOrgPaged(new WudDevicesPagedRequest { PageSize = 10 });
		Assert.Null(((UpdateDashboardFilter)fakes.ArgsOf("GetDashboardDevicesPaged")[0]).StatusFilter);
	}
}
