/*
 * Renders an overusage report page from a hand-built render tree, with date-range criteria, export
 * links, a refresh button, and then either two summary tables (disk space and bandwidth) or a
 * single drill-down detail. Three fields hold the view state: the summary model and two detail
 * models. The Show methods set one detail and clear the other, and GetExportReportType reads these
 * fields to decide which view FetchData reloads and which report Export requests. Dates start as
 * the current month, and the inputs and month buttons change them only locally. New dates reach
 * the server only when Refresh, a detail link or Back to summary triggers a fetch. Exports send
 * the chosen report type, ids and range to the reports controller and pass the returned bytes to
 * CommonJS.SaveAs.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;

using NodaTime;
using Blazor = Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Pages.Reports.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Reports
{
#pragma warning disable 1591 // Disable "Missing XML Documentation" for undocumented items

    [Authorize]
    [Blazor.Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Route("/reports/overusage-report/index")]
    public class OverusageReport : ComponentBase
	{
        [Inject]
        private IClock clock { get; set; }

        [Inject]
        private IReportsController ReportsController { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private CommonJS CommonJS { get; set; }

        /// <summary>
        /// Read from the packageId query string value and left at 0 when absent; it filters the
        /// summary fetch and the summary export.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Read from the userId query string value and left at 0 when absent; it is used like
        /// PackageId, for the summary only.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// Both dates are set in OnInitializedAsync and never return to null, because the date
        /// inputs keep the old value when cleared; the .Value reads throughout the page rely on
        /// this.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;
        /// <summary>
        /// True only while a Refresh fetch runs; it drives the Refresh button's IsLoading
        /// parameter.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Null until the first summary fetch completes, and while null both summary panels show a
        /// spinner.
        /// </summary>
        private OverusageSummaryReportUi _model;

        /// <summary>
        /// When non-null, the page shows the disk space detail instead of the summary panels.
        /// ShowBandwidthOverusageDetails clears it, so the Show methods never leave both details
        /// set.
        /// </summary>
        private OverusageDetailsReportUi _diskspaceOverusageDetail;

        /// <summary>
        /// When non-null, the page shows the bandwidth detail; ShowDiskspaceOverusageDetails clears
        /// it.
        /// </summary>
        private OverusageDetailsReportUi _bandwidthOverusageDetail;

        /// <summary>
        /// Everything sits in one Panel titled by the localized page title, and BuildPageContent
        /// renders the panel's child content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(0);
            builder.AddComponentParameter(1, "Title", Localize("pageTitle"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private string Localize(string key)
        {
            return LocalizationHelper.Localize(this, key);
        }

        /// <summary>
        /// Sequence numbers are hard-coded and kept distinct in source order across this method and
        /// its helpers (3 to 56 for criteria, export and refresh, 57 to 73 for back links, 79 to
        /// 134 for panels), so Blazor's diff can match frames between renders. New frames need
        /// numbers that don't collide with these.
        /// </summary>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(3);
            builder.AddAttribute(4, "Header", (RenderFragment)(header => header.AddContent(5, Localize("pnlBandwidthSearchCriteriaTitle"))));
            builder.AddAttribute(6, "Body", (RenderFragment)BuildSearchCriteria);
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\r\n    ");

            builder.OpenComponent<CollapsedPanel>(33);
            builder.AddAttribute(34, "Header", (RenderFragment)(header => header.AddContent(35, Localize("pnlExportTitle"))));
            builder.AddAttribute(36, "Body", (RenderFragment)BuildExportButtons);
            builder.CloseComponent();
            builder.AddMarkupContent(48, "\r\n    ");

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "mt-3 mb-3 text-center");
            builder.OpenComponent<Button>(51);
            builder.AddComponentParameter(52, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, RefreshClick));
            builder.AddComponentParameter(54, "IsLoading", _isLoading);
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(content => content.AddContent(56, Localize("btnRefresh"))));
            builder.CloseComponent();
            builder.CloseElement();

            // A detail view replaces both summary panels, and the early return skips them. Disk
            // space is checked first here, while GetExportReportType checks bandwidth first; the
            // two agree only while at most one detail is set.
            if (_diskspaceOverusageDetail != null)
            {
                // This back link takes sequences 57 through 63, so the next frame starts at 64.
                BuildBackToSummary(builder, 57);
                builder.AddMarkupContent(64, "\r\n        ");
                builder.OpenComponent<HostingSpaceDiskspaceOverusageDetailsReport>(65);
                builder.AddComponentParameter(66, "Model", _diskspaceOverusageDetail);
                builder.CloseComponent();
                return;
            }

            if (_bandwidthOverusageDetail != null)
            {
                // This back link takes sequences 67 through 73, so the next frame starts at 74.
                BuildBackToSummary(builder, 67);
                builder.AddMarkupContent(74, " \r\n        ");
                builder.OpenComponent<HostingSpaceBandwidthOverusageDetailsReport>(75);
                builder.AddComponentParameter(76, "Model", _bandwidthOverusageDetail);
                // These are the dates currently shown, which can differ from the ones used for the
                // last fetch if the month buttons were clicked since then.
                builder.AddComponentParameter(77, "StartDate", _startDate.Value);
                builder.AddComponentParameter(78, "EndDate", _endDate.Value);
                builder.CloseComponent();
                return;
            }

            // The panel at 79 uses 79 through 82 and the one at 131 uses 131 through 134; their
            // bodies and columns are numbered inside their own fragments.
            BuildOverusagePanel(builder, 79, "pnlDiskspaceOverusageReportTitle", _model?.DiskspaceOverusageRows, FetchDiskspaceOverusageRows, ShowDiskspaceOverusageDetails);
            BuildOverusagePanel(builder, 131, "pnlBandwidthOverusageReportTitle", _model?.BandwidthOverusageRows, FetchBandwidthOverusageRows, ShowBandwidthOverusageDetails);
        }

        private void BuildSearchCriteria(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(7);
            builder.AddComponentParameter(8, "Label", Localize("StartDate"));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<DateInput>(10);
                editor.AddComponentParameter(11, "Value", _startDate);
                // A cleared input sends null, and the previous start date is kept, so _startDate
                // stays non-null.
                editor.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _startDate = value ?? _startDate));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\r\n            ");

            builder.OpenComponent<EditorWithLabel>(14);
            builder.AddComponentParameter(15, "Label", Localize("EndDate"));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<DateInput>(17);
                editor.AddComponentParameter(18, "Value", _endDate);
                // Same rule as the start date: a null value keeps the previous end date.
                editor.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => _endDate = value ?? _endDate));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\r\n            ");

            // The month buttons only shift the fields; no data is fetched until Refresh or a view
            // change.
            builder.OpenComponent<LinkButton>(21);
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, PrevMonthClick));
            builder.AddComponentParameter(23, "Class", "btn btn-default");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, Localize("btnPrevMonth"))));
            builder.CloseComponent();
            builder.AddMarkupContent(26, "\r\n            ");

            builder.OpenComponent<LinkButton>(27);
            builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, NextMonthClick));
            builder.AddComponentParameter(29, "Class", "btn btn-default");
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, Localize("btnNextMonth"))));
            builder.CloseComponent();
        }

        private void BuildExportButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<LinkButton>(37);
            builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, ExportToExcel));
            builder.AddComponentParameter(39, "Class", "mr-3");
            builder.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, Localize("btnExportToExcel"))));
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\r\n            ");

            builder.OpenComponent<LinkButton>(43);
            builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, ExportToPdf));
            builder.AddComponentParameter(45, "Class", "ml-3");
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(content => content.AddContent(47, Localize("btnExportToPdf"))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses seven sequence numbers, from sequence to sequence+6, so callers space their start
        /// values at least seven apart.
        /// </summary>
        private void BuildBackToSummary(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "Class", "mt-3 mr-3");
            builder.OpenComponent<LinkButton>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "OnClick", EventCallback.Factory.Create(this, BackToSummary));
            builder.AddComponentParameter(sequence + 4, "Class", "mt-3");
            builder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 6, Localize("btnBackToSummary"))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// rows only chooses between the spinner and the table; the table itself loads its data
        /// through fetchRows, which reads the same model arrays. showDetails receives the clicked
        /// row's user id and hosting space id.
        /// </summary>
        private void BuildOverusagePanel(RenderTreeBuilder builder, int sequence, string titleKey, OverusageRowUi[] rows,
            Func<Task<OverusageRowUi[]>> fetchRows, Func<int, int, Task> showDetails)
        {
            builder.OpenComponent<CollapsedPanel>(sequence);
            builder.AddAttribute(sequence + 1, "Header", (RenderFragment)(header => header.AddContent(sequence + 2, Localize(titleKey))));
            builder.AddAttribute(sequence + 3, "Body", (RenderFragment)(body =>
            {
                // rows is null while _model is null, for example on the first render before the
                // initial summary fetch has finished.
                if (rows == null)
                {
                    body.OpenComponent<Spinner>(83);
                    body.CloseComponent();
                    return;
                }

                // The pager, page size, column visibility and panel chrome are all turned off, so
                // the table shows every row returned by fetchRows.
                body.OpenComponent<SimpleTable<OverusageRowUi>>(84);
                body.AddComponentParameter(85, "Data", fetchRows);
                body.AddComponentParameter(86, "ShowPager", false);
                body.AddComponentParameter(87, "ShowColumnVisibility", false);
                body.AddComponentParameter(88, "ShowPageSize", false);
                body.AddComponentParameter(89, "ShowInPanel", false);
                body.AddAttribute(90, "Columns", BuildOverusageColumns(showDetails));
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private RenderFragment BuildOverusageColumns(Func<int, int, Task> showDetails)
        {
            return columns =>
            {
                columns.OpenComponent<SimpleColumn<OverusageRowUi>>(91);
                columns.AddAttribute(92, "ChildContent", (RenderFragment<OverusageRowUi>)(row => cell =>
                {
                    cell.OpenComponent<LinkButton>(93);
                    // The callback is created with this as its receiver, so the page re-renders
                    // after showDetails completes and BuildPageContent switches to the detail
                    // view. The lambda captures its own row, so each eye button opens that row.
                    cell.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create(this, () => showDetails(row.UserId, row.HostingSpaceId)));
                    cell.AddAttribute(95, "ChildContent", (RenderFragment)(icon => icon.AddMarkupContent(96, "<i class=\"fa fa-eye\"></i>")));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
                columns.AddMarkupContent(97, "\r\n                            ");

                AddColumn(columns, 98, x => x.HostingSpaceName, row => cell =>
                {
                    // Shows the full tree name, a backslash, then the hosting space name.
                    cell.AddContent(101, row.HostingSpaceFullTreeName + " \\ " + row.HostingSpaceName);
                });
                columns.AddMarkupContent(102, "\r\n                            ");

                AddColumn(columns, 103, x => x.Status, row => cell =>
                {
                    cell.OpenElement(106, "span");
                    // Only a status that parses to Active gets text-success; blank statuses get no
                    // class.
                    cell.AddAttribute(107, "class", IsActiveStatus(row.Status) ? "text-success" : "");
                    cell.AddContent(108, row.Status);
                    cell.CloseElement();
                });
                columns.AddMarkupContent(109, "\r\n                            ");

                AddColumn(columns, 110, x => x.Overusage, row => cell =>
                {
                    cell.OpenElement(113, "span");
                    cell.AddAttribute(114, "class", "text-warning");
                    cell.AddContent(115, row.Overusage);
                    cell.CloseElement();
                });
                columns.AddMarkupContent(116, "\r\n                            ");

                AddColumn(columns, 117, x => x.Allocated, row => cell =>
                {
                    // Allocated and used share one cell, rendered as allocated, then " / ", then
                    // used.
                    cell.AddContent(120, row.Allocated);
                    cell.AddContent(121, " / ");
                    cell.AddContent(122, row.Used);
                });
                columns.AddMarkupContent(123, "\r\n                            ");

                AddColumn(columns, 124, x => x.UserName, row => cell =>
                {
                    cell.OpenComponent<LinkButton>(127);
                    // The link URL comes from UrlInfo.BuildUrl with Control.Home_Index and the
                    // row's UserId.
                    cell.AddComponentParameter(128, "Url", UrlInfo.BuildUrl(Control.Home_Index, row.UserId));
                    cell.AddAttribute(129, "ChildContent", (RenderFragment)(link => link.AddContent(130, row.UserName)));
                    cell.CloseComponent();
                });
            };
        }

        /// <summary>
        /// Uses sequence through sequence+2. The call sites step by five or seven, leaving room for
        /// the numbers their templates use inside.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<OverusageRowUi, object>> field, RenderFragment<OverusageRowUi> template)
        {
            builder.OpenComponent<SimpleColumn<OverusageRowUi>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Field", field);
            builder.AddAttribute(sequence + 2, "ChildContent", template);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sets the range to the current calendar month in UTC, since ToDateTimeOffset gives a zero
        /// offset. For example, on the 17th, AddDays(1 - 17) moves back 16 days to the 1st, and the
        /// 1st plus one month minus one day is that month's last day. Both detail fields are still
        /// null here, so FetchData loads the summary.
        /// </summary>
        protected override async Task OnInitializedAsync() 
        {
            var currMonth = clock.GetCurrentInstant().ToDateTimeOffset().Date;
            _startDate = currMonth.AddDays(1 - currMonth.Day);
            _endDate = _startDate.Value.AddMonths(1).AddDays(-1);

            await FetchData();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Reloads whichever view GetExportReportType reports. Detail refreshes reuse the ids held
        /// in the current detail model, and only the bandwidth detail takes the dates. The summary
        /// branch uses the query-string UserId and PackageId. _model is not reloaded while a detail
        /// is shown; BackToSummary reloads it.
        /// </summary>
        private async Task FetchData()
        {
            var type = GetExportReportType();

            if (type == ExportReportTypeUi.Diskspace) 
            {
                 _diskspaceOverusageDetail = await ReportsController.GetDiskspaceOverusageDetailsReport(_diskspaceOverusageDetail.UserId, _diskspaceOverusageDetail.HostingSpaceId);
            }
            else if (type == ExportReportTypeUi.Bandwidth) 
            {
                 _bandwidthOverusageDetail = await ReportsController.GetBandwidthOverusageDetailsReport(_bandwidthOverusageDetail.UserId, _bandwidthOverusageDetail.HostingSpaceId, _startDate.Value, _endDate.Value);
            }
            else 
            {
                _model = await ReportsController.GetOverusageSummaryReport(UserId, PackageId, _startDate.Value, _endDate.Value);
            }
        }

        /// <summary>
        /// Fetches the disk space detail and clears the bandwidth detail, so a single view stays
        /// active. _model is kept as it is.
        /// </summary>
        private async Task ShowDiskspaceOverusageDetails(int userId, int hostingSpaceId) 
        {
            _diskspaceOverusageDetail = await ReportsController.GetDiskspaceOverusageDetailsReport(userId, hostingSpaceId);
            _bandwidthOverusageDetail = null;
        }

        /// <summary>
        /// The bandwidth detail is fetched for the range currently in the date fields.
        /// </summary>
        private async Task ShowBandwidthOverusageDetails(int userId, int hostingSpaceId) 
        {
            _bandwidthOverusageDetail = await ReportsController.GetBandwidthOverusageDetailsReport(userId, hostingSpaceId, _startDate.Value, _endDate.Value);
            _diskspaceOverusageDetail = null;
        }

        /// <summary>
        /// Hands the summary rows to the table as an already completed task, giving an empty array
        /// rather than null when there is no model.
        /// </summary>
        private async Task<OverusageRowUi[]> FetchDiskspaceOverusageRows()
        {
            return await Task.FromResult(_model?.DiskspaceOverusageRows ?? System.Array.Empty<OverusageRowUi>());
        }

        private async Task<OverusageRowUi[]> FetchBandwidthOverusageRows()
        {
            return await Task.FromResult(_model?.BandwidthOverusageRows ?? System.Array.Empty<OverusageRowUi>());
        }

        /// <summary>
        /// Moves the range back one month without fetching. The start keeps its day, so the 1st
        /// stays the 1st. The end goes through ShiftEndDate so a month-end stays a month-end: the
        /// last day of March becomes the last day of February.
        /// </summary>
        private void PrevMonthClick()
        {
            _startDate = _startDate.Value.AddMonths(-1);
            _endDate = ShiftEndDate(_endDate.Value, -1);
        }

        /// <summary>
        /// Moves the range forward one month without fetching. With plain AddMonths, April 30 would
        /// become May 30, but ShiftEndDate gives May 31.
        /// </summary>
        private void NextMonthClick()
        {
            _startDate = _startDate.Value.AddMonths(1);
            _endDate = ShiftEndDate(_endDate.Value, 1);
        }

        /// <summary>
        /// A month's last day moves to the last day of the new month, e.g. February 28 plus one
        /// month gives March 31; any other day moves as AddMonths does.
        /// </summary>
        private static DateTime ShiftEndDate(DateTime end, int months) =>
            end.AddDays(1).Day == 1 ? end.AddDays(1).AddMonths(months).AddDays(-1) : end.AddMonths(months);

        /// <summary>
        /// A blank status counts as inactive. Any other text must exactly name a PackageStatusUi
        /// member, since Enum.Parse is called without ignoreCase; otherwise it throws an
        /// ArgumentException.
        /// </summary>
        private static bool IsActiveStatus(string status) 
        {
            if (String.IsNullOrWhiteSpace(status))
            {
                return false;
            }

            var obj = Enum.Parse<PackageStatusUi>(status); 
            return obj == PackageStatusUi.Active;
        }

        /// <summary>
        /// _isLoading is set before the await, so the re-render at the first yield shows the button
        /// as loading. The re-render when the callback completes shows it cleared.
        /// </summary>
        private async Task RefreshClick()
        {
            _isLoading = true;
            await FetchData();
            _isLoading = false;
        }

        /// <summary>
        /// Bandwidth is checked before disk space, and with neither detail set the page is in
        /// summary mode.
        /// </summary>
        private ExportReportTypeUi GetExportReportType() 
        {
            if (_bandwidthOverusageDetail != null) 
            {
                return ExportReportTypeUi.Bandwidth;
            }

            if (_diskspaceOverusageDetail != null) 
            {
                return ExportReportTypeUi.Diskspace;
            }

            return ExportReportTypeUi.Summary;
        }

        /// <summary>
        /// Clearing both details makes GetExportReportType return Summary, so FetchData reloads the
        /// summary with the dates currently shown.
        /// </summary>
        private async Task BackToSummary()
        {
            _bandwidthOverusageDetail = null;
            _diskspaceOverusageDetail = null;
            await FetchData();
        }

        /// <summary>
        /// Passes the controller's Excel export to Export, which supplies the type, ids and range.
        /// </summary>
        private async Task ExportToExcel() 
        {
            await Export(async (ExportReportTypeUi exportType, int userId, int packageId, DateTime startDate, DateTime endDate) => 
            {
                return await ReportsController.ExportToExcel(exportType, userId, packageId, startDate, endDate);
            });
        }

        /// <summary>
        /// Passes the controller's PDF export to Export, in the same way as ExportToExcel.
        /// </summary>
        private async Task ExportToPdf() 
        {
            await Export(async (ExportReportTypeUi exportType, int userId, int packageId, DateTime startDate, DateTime endDate) => 
            {
                return await ReportsController.ExportToPdf(exportType, userId, packageId, startDate, endDate);
            });
        }

        /// <summary>
        /// A summary export uses the query-string UserId and PackageId. A detail export replaces
        /// them with the detail model's UserId and HostingSpaceId, and the HostingSpaceId goes in
        /// the packageId slot.
        /// </summary>
        private async Task Export(System.Func<ExportReportTypeUi, int, int, DateTime, DateTime, Task<TalleRex.Core.WebPortal.Dto.Reports.ExportReportData>> exportByType) 
        {
            var exportType = GetExportReportType();
            var userId = UserId; 
            var packageId = PackageId;

            if (exportType == ExportReportTypeUi.Diskspace) 
            {
                userId = _diskspaceOverusageDetail.UserId; 
                packageId = _diskspaceOverusageDetail.HostingSpaceId;
            }

            if (exportType == ExportReportTypeUi.Bandwidth) 
            {
                userId = _bandwidthOverusageDetail.UserId; 
                packageId = _bandwidthOverusageDetail.HostingSpaceId;
            }

            // The current date range is sent for every report type, including the disk space
            // detail.
            var exportData = await exportByType(exportType, userId, packageId, _startDate.Value, _endDate.Value);

            // The browser receives the file name and bytes the controller returned.
            await CommonJS.SaveAs(exportData.FileName, exportData.Bytes);
        }
	}
}
