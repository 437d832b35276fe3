/*
 * Shows bandwidth details for one package over a date range taken from the query string.
 * Initialization turns the tick values into dates and a display string, then loads the package's
 * report system info. GetReportData fetches the report rows for that range and records the
 * bandwidth total as it goes. NavigateToStatisticsHomePage builds a link from the user and package
 * ids.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Dashboards
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/dashboards/bandwidth-dashboard/details")]
    public partial class BandwidthDashboardDetails
    {
        [Inject] private IReportsController ReportsController { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        private ReportSystemInfoUi _reportSystemInfo;
        private DateTime _startDate;
        private DateTime _endDate;
        private long _bandwidthTotal;
        private string _dateRange;

        [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        /// <summary>
        /// StartDate and EndDate are read as DateTime tick counts, not Unix seconds or
        /// milliseconds, so a missing value of 0 becomes DateTime.MinValue.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "startDate")] public long StartDate { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "endDate")] public long EndDate { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // A zero offset treats the ticks as UTC, and the DateTime property drops the offset,
            // so the resulting Kind is Unspecified.
            _startDate = new DateTimeOffset(StartDate, TimeSpan.Zero).DateTime;
            _endDate = new DateTimeOffset(EndDate, TimeSpan.Zero).DateTime;
            // The "d" format gives the current culture's short date pattern.
            _dateRange = _startDate.ToString("d", CultureInfo.CurrentCulture) + " - " +
                         _endDate.ToString("d", CultureInfo.CurrentCulture);

            _reportSystemInfo = await ReportsController.GetReportSystemInfo(PackageId);

            await base.OnInitializedAsync();
        }

        private async Task<BandwidthDetailsReportRowUi[]> GetReportData()
        {
            var resultUi = await ReportsController.GetBandwidthDetailsReport(PackageId, _startDate, _endDate);

            // _bandwidthTotal is set only here, so it stays 0 until this report call completes.
            _bandwidthTotal = resultUi.BandwidthTotal;

            // A null Rows becomes an empty array, so callers can iterate without a null check.
            return resultUi.Rows ?? [];
        }

        private string NavigateToStatisticsHomePage()
            => UrlInfo.BuildUrl(Control.SpaceHome_Index, UserId, PackageId);
    }
}
