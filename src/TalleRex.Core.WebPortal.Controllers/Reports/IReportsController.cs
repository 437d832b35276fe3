namespace TalleRex.Core.WebPortal.Controllers.Reports
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Dashboards.BandwidthReport;
    using TalleRex.Core.WebPortal.Dto.Dashboards.DiskSpaceReport;
    using TalleRex.Core.WebPortal.Dto.Reports;

    /// <summary>
    /// Actions of the WebPortal server's ReportsController, called by the client through its proxy.
    /// </summary>
    public interface IReportsController
    {
        Task<BandwidthDetailsReportUi> GetBandwidthDetailsReport(Int32 packageId, DateTime startDate, DateTime endDate);

        Task<DiskSpaceDetailsReportUi> GetDiskSpaceDetailsReport(Int32 packageId);

        Task<ReportSystemInfoUi> GetReportSystemInfo(Int32 packageId);

        Task SendCustomersQuotasReport(Int32 packageId, String? email);

        Task<SendCustomersQuotasReportUi> GetSendCustomersQuotasReportModel(Int32 packageId);

        Task<OverusageSummaryReportUi> GetOverusageSummaryReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate);

        Task<OverusageDetailsReportUi> GetDiskspaceOverusageDetailsReport(Int32 userId, Int32 hostingSpaceId);

        Task<OverusageDetailsReportUi> GetBandwidthOverusageDetailsReport(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate);

        Task<ExportReportData> ExportToExcel(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate);

        Task<ExportReportData> ExportToPdf(ExportReportTypeUi exportReportType, Int32 userId, Int32 hostingSpaceId, DateTime startDate, DateTime endDate);

        Task<BandwidthReportUi[]> GetPackagesBandwidthPaged(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate, Int32 maximumRows, Int32 startRowIndex, String? sortColumn);

        Task<DiskSpaceReportUi[]> GetPackagesDiskSpacePaged(Int32 userId, Int32 packageId, Int32 maximumRows, Int32 startRowIndex, String? sortColumn);

        Task<ExportReportData> ExportBandwidthReportToExcel(Int32 userId, Int32 packageId, DateTime startDate, DateTime endDate);

        Task<ExportReportData> ExportDiskSpaceReportToExcel(Int32 userId, Int32 packageId);

        Task<CustomerSnapshotReportScoresModelUi> GetCustomerSnapshotReportData(Int32 itemId);

        Task<CustomerSnapshotReportScoresModelUi> GetSecurityScoresForWidget(Int32 itemId);

        Task<IncidentsCountModelUi> GetMicrosoftDefenderIncidentsCount(Int32 packageId, Int32 itemId);
    }
}
