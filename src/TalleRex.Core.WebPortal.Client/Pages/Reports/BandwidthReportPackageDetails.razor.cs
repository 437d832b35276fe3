/*
 * Shows one package's bandwidth by resource for a date range taken from the query string.
 * OnInitializedAsync turns the two tick values into dates and a display label; the table later
 * calls GetReportData, which fetches the report and stores its total. That total sets the
 * progress-bar maximum and the total line, which update when the table's refresh callback
 * re-renders the page.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Reports
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/dashboards/bandwidth-dashboard/details")]
    public partial class BandwidthReportPackageDetails
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "startDate")]
        public long StartDate { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "endDate")]
        public long EndDate { get; set; }

        private DateTime _startDate;
        private DateTime _endDate;
        private long _bandwidthTotal;
        private string _dateRange;

        protected override async Task OnInitializedAsync()
        {
            // The query values are read as ticks at zero offset, not as seconds or milliseconds.
            _startDate = new DateTimeOffset(StartDate, TimeSpan.Zero).DateTime;
            _endDate = new DateTimeOffset(EndDate, TimeSpan.Zero).DateTime;

            _dateRange = _startDate.ToString("d", System.Globalization.CultureInfo.CurrentCulture) +
                " - " +
                _endDate.ToString("d", System.Globalization.CultureInfo.CurrentCulture);

            await base.OnInitializedAsync();
        }

        private async Task<BandwidthDetailsReportRowUi[]> GetReportData()
        {
            var report = await ReportsController.GetBandwidthDetailsReport(PackageId, _startDate, _endDate);

            // The render code relies on this side effect, and the total stays zero until the first
            // fetch finishes.
            _bandwidthTotal = report.BandwidthTotal;

            // A null Rows gives an empty table instead of a failure.
            return report.Rows ?? Array.Empty<BandwidthDetailsReportRowUi>();
        }

        /// <summary>
        /// Only builds the URL for the Cancel button and does not navigate itself.
        /// </summary>
        private string NavigateToStatisticsHomePage()
        {
            return UrlInfo.BuildUrl(Control.SpaceHome_Index, UserId, PackageId);
        }
    }
}
