/*
 * Code-behind for an authorized page, reachable by two routes, that reads its inputs from the
 * query string. Initialization awaits the menu defaults once and sets the top-view flag from the
 * user id. GetBackUrl uses that stored state to build the return link, so it needs initialization
 * to have finished.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/dashboards/veeam-backup-dashboard/event")]
    [Route("/organizations/organization/veeam-backup-dashboard/event")]
    public partial class Event : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public string Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "customerId")]
        public int? CustomerId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "metric")]
        public string Metric { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "reportType")]
        public string ReportType { get; set; }

        [Inject] private NavigationManager NavManager { get; set; }

        [Inject] private MenuSingleton Menu { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }
        
        /// <summary>
        /// Parsed on every read; Enum.Parse throws on a null or unrecognized ReportType.
        /// </summary>
        private BackupReportViewTypeUi ReportTypeParsed => Enum.Parse<BackupReportViewTypeUi>(ReportType);

        /// <summary>
        /// A null or empty Metric yields the enum's default instead of throwing.
        /// </summary>
        private VeeamBackupMetricType MetricParsed => Metric is { Length: > 0 } ? Enum.Parse<VeeamBackupMetricType>(Metric) : default;

        private MenuDefaults _menu;
        /// <summary>
        /// Stays false unless the user id is 0 or 1.
        /// </summary>
        private bool _isTopView;

        protected override async Task OnInitializedAsync()
        {
            // The menu defaults are stored for GetBackUrl, which reads them again.
            _menu = await Menu.Defaults.Value;

            var userId = _menu.UserId;
            if (userId is 0 || userId is 1)
                _isTopView = true;

            await base.OnInitializedAsync();
        }

        private string GetBackUrl()
        {
            // The report type is passed on to the return page so the same view is shown again.
            var queryParams = new QueryParams { { QueryParam.VeeamBackupsDashboard_ReportType, ReportType } };

            // Top view returns to the report index; otherwise it returns to the Exchange server's
            // report control.
            var control = _isTopView ? Control.VeeamBackupReport_Index : Control.SpaceExchangeServer_VeeamBackupReport;

            var url = UrlInfo.BuildUrl(control, _menu.UserId, _menu.PackageId, _menu.OrgId, queryParams);

            return url;
        }
    }
}
