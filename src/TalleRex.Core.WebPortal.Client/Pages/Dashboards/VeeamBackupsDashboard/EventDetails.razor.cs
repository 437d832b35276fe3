/*
 * Backs a Blazor component that shows backup events for one day. On initialization it decodes the
 * Id parameter into a date plus either a result filter or a category filter, picks the user scope
 * from the menu defaults, and loads the dropdown data. Each change handler updates its field, asks
 * whichever child views are present to refresh, and then rewrites the address through GetUrl.
 * GetUrl re-encodes the state with GetId, so the new address parses back to the same filters.
 */
using System.Globalization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard.O365;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    public partial class EventDetails
    {
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }

        [Parameter]
        public int? CustomerId { get; set; }
        [Parameter]
        public string Id { get; set; }
        [Parameter]
        public VeeamBackupMetricType Metric { get; set; }
        [Parameter]
        public string ReportType { get; set; }


        /// <summary>
        /// Set only when the menu user id is 0 or 1. It turns on the user dropdown and picks the
        /// route used in GetUrl.
        /// </summary>
        private bool _isTopView;
        /// <summary>
        /// Null means all users. It starts from CustomerId in the top view, or from the menu user
        /// otherwise.
        /// </summary>
        private int? _userId;
        private DropdownItem<int?>[] _users;
        private MenuDefaults _menu;
        private DateTime _date;
        private BackupReportEventResultTypeUi? _result;
        private BackupReportObjectCategoryUi? _category;
        /// <summary>
        /// Set after every field above is loaded, so it turns true only once initialization has
        /// finished.
        /// </summary>
        private bool _isInitialized;


        protected override async Task OnInitializedAsync()
        {
            await using (var spinner = await JsHelper.ShowSpinner(JS))
            {
                _menu = await Menu.Defaults.Value;

                // Id has the form [O365|]yyyy-MM-dd|type. Dropping the O365 prefix makes the date
                // the first remaining part and the filter value the last, so "O365|<date>|2"
                // yields the date and 2.
                var parts = Id
                    .Split("|")
                    .Skip(IsO365 ? 1 : 0);

                _date = DateTime.ParseExact(parts.First(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The default report view type reads the last part as a result filter. Any other
                // type reads it as a category and builds the category dropdown. An empty last part
                // gives no result, or the None category.
                if (ReportType == default(BackupReportViewTypeUi).ToString())
                {
                    _result = string.IsNullOrEmpty(parts.Last()) ? null : (BackupReportEventResultTypeUi)int.Parse(parts.Last());
                }
                else
                {
                    var policy = await VeeamBackupsProxy.GetBackupReportPolicyByDate(_userId, _date);
                    var categories = Enum
                        .GetValues(typeof(BackupReportObjectCategoryUi))
                        .Cast<BackupReportObjectCategoryUi>()
                        .Where(x => x != BackupReportObjectCategoryUi.None)
                        .Select(o => new DropdownItem<BackupReportObjectCategoryUi?>(o, LocalizationHelper.LocalizeFormat<EventDetails>(this, $"BackupReport.CategoryNameFormat.{((int)o)}", policy.MaxLastSeenDaysCount, policy.MinRestorePointsCount, policy.MinValidCopyCount, policy.MinRpoDaysAllowed)))
                        .ToList();
                    // The null-keyed All entry goes first, ahead of every category except None,
                    // which is left out.
                    categories.Insert(0, new DropdownItem<BackupReportObjectCategoryUi?>(null, LocalizationHelper.Localize<EventDetails>(this, "All.Text")));
                    _categories = categories.ToArray();
                    _category = string.IsNullOrEmpty(parts.Last()) ? BackupReportObjectCategoryUi.None : (BackupReportObjectCategoryUi)int.Parse(parts.Last());
                }

                int? defaultUserId = _menu.UserId;
                // Menu user ids 0 and 1 get the top view, scoped by the CustomerId parameter and
                // given a user picker. Any other id stays fixed to that user.
                if (defaultUserId is 0 or 1)
                {
                    _userId = CustomerId;
                    _isTopView = true;

                    var users = await VeeamBackupsProxy.GetUsers();
                    // The null-keyed All entry is placed ahead of the users returned by the proxy.
                    _users = new[] { new DropdownItem<int?>() { Key = null, Label = LocalizationHelper.Localize<EventDetails>(this, "All") } }
                        .Union(users.Select(x => new DropdownItem<int?>() { Key = x.Key, Label = x.Value }))
                        .ToArray();
                }
                else
                {
                    _userId = defaultUserId;
                }

                _isInitialized = true;
                await base.OnInitializedAsync();
            }
        }

        /// <summary>
        /// A null Id counts as not O365.
        /// </summary>
        private bool IsO365 => Id?.StartsWith("O365|") ?? false;

        private O3665EventDetails _o365View;
        private EventDetailsVm _vmView;

        /// <summary>
        /// ReportType decides at initialization which of _result and _category is filled, so the
        /// encoded type matches the part that OnInitializedAsync reads back.
        /// </summary>
        private string GetId()
        {
            // The result wins over the category; with neither set the type is 0, so
            // "2024-03-05|0" is written for a VM view with all results.
            int type = (int?)_result ?? (int?)_category ?? 0;

            return $"{(IsO365 ? "O365|" : "")}{_date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}|{type}";
        }

        private string GetUrl()
        {
            var queryParams = new QueryParams
            {
                {QueryParam.Id, GetId()},
                {QueryParam.VeeamBackupsDashboard_CustomerId, _userId.ToString()},
                {QueryParam.VeeamBackupsDashboard_ReportType, ReportType },
                {QueryParam.VeeamBackupsDashboard_Metric, Metric.ToString() }
            };

            // The top view and the per-user view go to different controls. Both take the current
            // menu user, package and org ids plus the filter query.
            return UrlInfo.BuildUrl(_isTopView ? Control.VeeamBackupReport_Event : Control.SpaceExchangeServer_VeeamBackupReportEvent, _menu.UserId, _menu.PackageId, _menu.OrgId, queryParams);
        }

        /// <summary>
        /// A null date from the picker is ignored, leaving both the state and the address
        /// unchanged.
        /// </summary>
        private async Task DateChanged(DateTime? date)
        {
            if (date != null)
            {
                _date = date.Value;

                // The children refresh first. NavigateTo with forceLoad false then updates the
                // address without a full page reload.
                await RefreshView();

                NavManager.NavigateTo(GetUrl(), false);
            }
        }

        private async Task SelectedUserChanged(int? userId)
        {
            _userId = userId;

            await RefreshView();

            NavManager.NavigateTo(GetUrl(), false);
        }

        private async Task ResultChagned(BackupReportEventResultTypeUi? result)
        {
            _result = result;

            await RefreshView();

            NavManager.NavigateTo(GetUrl(), false);
        }

        private DropdownItem<BackupReportObjectCategoryUi?>[] _categories = [];
        private async Task CategoryChagned(BackupReportObjectCategoryUi? category)
        {
            _category = category;

            await RefreshView();

            NavManager.NavigateTo(GetUrl(), false);
        }


        /// <summary>
        /// Either child view may be null, and each absent one is skipped.
        /// </summary>
        private async Task RefreshView()
        {
            if (_o365View != null)
            {
                await _o365View.Refresh();
            }

            if (_vmView != null)
            {
                await _vmView.Refresh();
            }

        }
    }
}
