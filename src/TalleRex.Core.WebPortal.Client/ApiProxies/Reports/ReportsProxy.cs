using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport;
using TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport;
using TalleRex.Core.WebPortal.Dto.Reports;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Reports;

/// <summary>
/// Deriving from ProxyBase closed over IReportsController while implementing that same interface
/// lets this class stand in wherever the controller interface is expected.
/// </summary>
public class ReportsProxy : ProxyBase<IReportsController>, IReportsController
{
    /// <summary>
    /// The class has no fields of its own, so both services go straight to the base constructor.
    /// </summary>
    public ReportsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

	public async Task<BandwidthDetailsReportUi> GetBandwidthDetailsReport(Int32 packageId, DateTime startDate, DateTime endDate)
	{
		// startDate and endDate are passed exactly as given, with no ordering check in this
		// method. The payload member names are taken from the parameter names.
		return await Post<BandwidthDetailsReportUi>("Reports/Reports/GetBandwidthDetailsReport", new { packageId, startDate, endDate });
	}

	/// <summary>
	/// As in every long overload, the token and timeout go to Post as its third and fourth
	/// arguments. The route string is repeated rather than shared, so both overloads must change
	/// together.
	/// </summary>
	public async Task<BandwidthDetailsReportUi> GetBandwidthDetailsReport(Int32 packageId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<BandwidthDetailsReportUi>("Reports/Reports/GetBandwidthDetailsReport", new { packageId, startDate, endDate }, cancellationToken, timeout);
	}

	public async Task<DiskSpaceDetailsReportUi> GetDiskSpaceDetailsReport(Int32 packageId)
	{
		// packageId is posted as a bare integer, not inside an object with a packageId member, so
		// this payload has a different shape from multi-argument calls such as
		// GetBandwidthDetailsReport.
		return await Post<DiskSpaceDetailsReportUi>("Reports/Reports/GetDiskSpaceDetailsReport", packageId);
	}

	public async Task<DiskSpaceDetailsReportUi> GetDiskSpaceDetailsReport(Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<DiskSpaceDetailsReportUi>("Reports/Reports/GetDiskSpaceDetailsReport", packageId, cancellationToken, timeout);
	}

	public async Task<ReportSystemInfoUi> GetReportSystemInfo(Int32 packageId)
	{
		// Like GetDiskSpaceDetailsReport, this call posts the bare packageId.
		return await Post<ReportSystemInfoUi>("Reports/Reports/GetReportSystemInfo", packageId);
	}

	public async Task<ReportSystemInfoUi> GetReportSystemInfo(Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<ReportSystemInfoUi>("Reports/Reports/GetReportSystemInfo", packageId, cancellationToken, timeout);
	}

	/// <summary>
	/// email may be null and is sent unchanged. Because the untyped Post is used, the caller
	/// receives no value, and any exception from Post surfaces through the returned task.
	/// </summary>
	public async Task SendCustomersQuotasReport(Int32 packageId, String? email)
	{
		await Post("Reports/Reports/SendCustomersQuotasReport", new { packageId, email });
	}

	public async Task SendCustomersQuotasReport(Int32 packageId, String? email, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Reports/Reports/SendCustomersQuotasReport", new { packageId, email }, cancellationToken, timeout);
	}

	/// <summary>
	/// This also posts the bare packageId, and the result is a separate SendCustomersQuotasReportUi
	/// model rather than anything produced by SendCustomersQuotasReport.
	/// </summary>
	public async Task<SendCustomersQuotasReportUi> GetSendCustomersQuotasReportModel(Int32 packageId)
	{
		return await Post<SendCustomersQuotasReportUi>("Reports/Reports/GetSendCustomersQuotasReportModel", packageId);
	}

	public async Task<SendCustomersQuotasReportUi> GetSendCustomersQuotasReportModel(Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SendCustomersQuotasReportUi>("Reports/Reports/GetSendCustomersQuotasReportModel", packageId, cancellationToken, timeout);
	}

	/// <summary>
	/// This call sends both userId and packageId with the date range, whereas
	/// GetDiskspaceOverusageDetailsReport below identifies the space by hostingSpaceId and takes no
	/// dates.
	/// </summary>
	public async Task<OverusageSummaryReportUi> GetOverusageSummaryReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate)
	{
		return await Post<OverusageSummaryReportUi>("Reports/Reports/GetOverusageSummaryReport", new { userId, packageId, startDate, endDate });
	}

	public async Task<OverusageSummaryReportUi> GetOverusageSummaryReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<OverusageSummaryReportUi>("Reports/Reports/GetOverusageSummaryReport", new { userId, packageId, startDate, endDate }, cancellationToken, timeout);
	}

	/// <summary>
	/// This takes hostingSpaceId where its bandwidth counterpart takes packageId and a date range,
	/// so the member names in the two payloads differ.
	/// </summary>
	public async Task<OverusageDetailsReportUi> GetDiskspaceOverusageDetailsReport(Int32 userId, Int32 hostingSpaceId)
	{
		return await Post<OverusageDetailsReportUi>("Reports/Reports/GetDiskspaceOverusageDetailsReport", new { userId, hostingSpaceId });
	}

	public async Task<OverusageDetailsReportUi> GetDiskspaceOverusageDetailsReport(Int32 userId, Int32 hostingSpaceId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<OverusageDetailsReportUi>("Reports/Reports/GetDiskspaceOverusageDetailsReport", new { userId, hostingSpaceId }, cancellationToken, timeout);
	}

	public async Task<OverusageDetailsReportUi> GetBandwidthOverusageDetailsReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate)
	{
		return await Post<OverusageDetailsReportUi>("Reports/Reports/GetBandwidthOverusageDetailsReport", new { userId, packageId, startDate, endDate });
	}

	public async Task<OverusageDetailsReportUi> GetBandwidthOverusageDetailsReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<OverusageDetailsReportUi>("Reports/Reports/GetBandwidthOverusageDetailsReport", new { userId, packageId, startDate, endDate }, cancellationToken, timeout);
	}

	/// <summary>
	/// ExportToExcel and ExportToPdf post identical payloads and differ only in route. Both carry
	/// exportReportType alongside the user, hosting space and date range, and both return
	/// ExportReportData.
	/// </summary>
	public async Task<ExportReportData> ExportToExcel(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportToExcel", new { exportReportType, userId, hostingSpaceId, startDate, endDate });
	}

	public async Task<ExportReportData> ExportToExcel(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportToExcel", new { exportReportType, userId, hostingSpaceId, startDate, endDate }, cancellationToken, timeout);
	}

	public async Task<ExportReportData> ExportToPdf(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportToPdf", new { exportReportType, userId, hostingSpaceId, startDate, endDate });
	}

	public async Task<ExportReportData> ExportToPdf(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportToPdf", new { exportReportType, userId, hostingSpaceId, startDate, endDate }, cancellationToken, timeout);
	}

	/// <summary>
	/// maximumRows and startRowIndex are sent as given, and sortColumn may be null. How zero or
	/// negative paging values are handled is not decided in this method.
	/// </summary>
	public async Task<BandwidthReportUi[]> GetPackagesBandwidthPaged(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, Int32 maximumRows, Int32 startRowIndex, String? sortColumn)
	{
		return await Post<BandwidthReportUi[]>("Reports/Reports/GetPackagesBandwidthPaged", new { userId, packageId, startDate, endDate, maximumRows, startRowIndex, sortColumn });
	}

	public async Task<BandwidthReportUi[]> GetPackagesBandwidthPaged(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, Int32 maximumRows, Int32 startRowIndex, String? sortColumn, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<BandwidthReportUi[]>("Reports/Reports/GetPackagesBandwidthPaged", new { userId, packageId, startDate, endDate, maximumRows, startRowIndex, sortColumn }, cancellationToken, timeout);
	}

	/// <summary>
	/// This uses the same paging members as GetPackagesBandwidthPaged but has no date range.
	/// </summary>
	public async Task<DiskSpaceReportUi[]> GetPackagesDiskSpacePaged(Int32 userId, Int32 packageId, Int32 maximumRows, Int32 startRowIndex, String? sortColumn)
	{
		return await Post<DiskSpaceReportUi[]>("Reports/Reports/GetPackagesDiskSpacePaged", new { userId, packageId, maximumRows, startRowIndex, sortColumn });
	}

	public async Task<DiskSpaceReportUi[]> GetPackagesDiskSpacePaged(Int32 userId, Int32 packageId, Int32 maximumRows, Int32 startRowIndex, String? sortColumn, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<DiskSpaceReportUi[]>("Reports/Reports/GetPackagesDiskSpacePaged", new { userId, packageId, maximumRows, startRowIndex, sortColumn }, cancellationToken, timeout);
	}

	/// <summary>
	/// This posts the same user, package and date members as GetOverusageSummaryReport, but under a
	/// different route and with ExportReportData as the result type.
	/// </summary>
	public async Task<ExportReportData> ExportBandwidthReportToExcel(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportBandwidthReportToExcel", new { userId, packageId, startDate, endDate });
	}

	public async Task<ExportReportData> ExportBandwidthReportToExcel(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportBandwidthReportToExcel", new { userId, packageId, startDate, endDate }, cancellationToken, timeout);
	}

	/// <summary>
	/// Both overloads wrap userId and packageId in an object, unlike GetDiskSpaceDetailsReport,
	/// which posts packageId bare.
	/// </summary>
	public async Task<ExportReportData> ExportDiskSpaceReportToExcel(Int32 userId, Int32 packageId)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportDiskSpaceReportToExcel", new { userId, packageId });
	}

	public async Task<ExportReportData> ExportDiskSpaceReportToExcel(Int32 userId, Int32 packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<ExportReportData>("Reports/Reports/ExportDiskSpaceReportToExcel", new { userId, packageId }, cancellationToken, timeout);
	}

	/// <summary>
	/// itemId is posted as a bare integer. GetSecurityScoresForWidget below posts the same shape to
	/// a different route and declares the same result type.
	/// </summary>
	public async Task<CustomerSnapshotReportScoresModelUi> GetCustomerSnapshotReportData(Int32 itemId)
	{
		return await Post<CustomerSnapshotReportScoresModelUi>("Reports/Reports/GetCustomerSnapshotReportData", itemId);
	}

	public async Task<CustomerSnapshotReportScoresModelUi> GetCustomerSnapshotReportData(Int32 itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<CustomerSnapshotReportScoresModelUi>("Reports/Reports/GetCustomerSnapshotReportData", itemId, cancellationToken, timeout);
	}

	public async Task<CustomerSnapshotReportScoresModelUi> GetSecurityScoresForWidget(Int32 itemId)
	{
		return await Post<CustomerSnapshotReportScoresModelUi>("Reports/Reports/GetSecurityScoresForWidget", itemId);
	}

	public async Task<CustomerSnapshotReportScoresModelUi> GetSecurityScoresForWidget(Int32 itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<CustomerSnapshotReportScoresModelUi>("Reports/Reports/GetSecurityScoresForWidget", itemId, cancellationToken, timeout);
	}

	/// <summary>
	/// packageId and itemId are wrapped together in one object here, while the two calls above send
	/// itemId alone.
	/// </summary>
	public async Task<IncidentsCountModelUi> GetMicrosoftDefenderIncidentsCount(Int32 packageId, Int32 itemId)
	{
		return await Post<IncidentsCountModelUi>("Reports/Reports/GetMicrosoftDefenderIncidentsCount", new { packageId, itemId });
	}

	/// <summary>
	/// The cancellation token and timeout are forwarded unchanged, including null, and their
	/// handling when null is left to Post.
	/// </summary>
	public async Task<IncidentsCountModelUi> GetMicrosoftDefenderIncidentsCount(Int32 packageId, Int32 itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IncidentsCountModelUi>("Reports/Reports/GetMicrosoftDefenderIncidentsCount", new { packageId, itemId }, cancellationToken, timeout);
	}
}
