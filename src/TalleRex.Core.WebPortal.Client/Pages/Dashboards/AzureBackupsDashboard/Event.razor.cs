/*
 * Displays one Azure backup report event, identified by a date and a result code packed into the
 * "id" query value as "yyyy-MM-dd|code". Initialization parses that value, loads menu defaults and
 * decides whether the page is fixed to the menu's user or is a top-level view with a user picker.
 * Each filter change rewrites the URL in the same packed format and then reloads the table, so the
 * address stays in step with the current filters.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/dashboards/azure-backup-dashboard/event")]
    [Route("/organizations/organization/azure-backup-dashboard/event")]
    public partial class Event : ComponentBase
    {
        #region Properties

        [Parameter]
        [SupplyParameterFromQuery(Name = "customerId")]
        public int? CustomerId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public string Id { get; set; } = null!;

        [Inject]
        private NavigationManager NavManager { get; set; } = null!;

        [Inject]
        private MenuSingleton Menu { get; set; } = null!;

        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        [Inject]
        private IAzureBackupsDashboardController AzureBackupsProxy { get; set; } = null!;

        private int? _userId;
        private IntKeyValueUi[] _users = null!;
        private MenuDefaults _menu = null!;
        private DateTime _date;
        private BackupReportEventResultTypeUi _result;
        private SimpleTable<AzureBackupReportObjectRow> _table = null!;
        /// <summary>
        /// Set only when the menu user id is 0 or 1; it selects the top-level route and marks that
        /// a user list was loaded.
        /// </summary>
        private bool _isTopView;
        private ObjectSettings _settingsModal = null!;

        #endregion

        #region Actions

        private async Task SettingClick(AzureBackupReportObjectRow row)
        {
            // The row is handed to the settings modal, which must already be bound when a row's
            // settings action fires.
            await _settingsModal.Open(row);
        }

        #endregion

        #region Methods

        protected override async Task OnInitializedAsync()
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);

            _menu = await Menu.Defaults.Value;

            // The date is the text before the first "|" and must match the exact pattern; a value
            // with no "|" gives the same string to both parses, so one of them throws.
            _date = DateTime.ParseExact(Id.Split("|").First(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The text after the last "|" is parsed as an integer and cast to the result enum; for
            // example "...|2" gives the member whose value is 2.
            _result = (BackupReportEventResultTypeUi)int.Parse(Id.Split("|").Last());

            // Menu user ids 0 and 1 take the top view, with the customer taken from the query; any
            // other id fixes the page to that user.
            if (_menu.UserId is not 0 and not 1)
            {
                _userId = _menu.UserId;
            }
            else
            {
                _userId = CustomerId;

                var users = (await AzureBackupsProxy.GetUsers());

                // A key 0 "All" entry is placed ahead of the loaded users.
                _users = new[]
                    {
                        new IntKeyValueUi
                        {
                            Key = 0,
                            Value = this.Localize("All")
                        }
                    }
                    .Union(users)
                    .ToArray();

                _isTopView = true;
            }

            await base.OnInitializedAsync();
        }

        private string GetId()
        {
            var result = (int)_result;

            // Rebuilds the packed format parsed during initialization, so a URL built here reopens
            // the same filters.
            return $"{_date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}|{result}";
        }

        private string GetUrl()
        {
            // A null _userId is written as an empty customer value, because ToString on an empty
            // nullable returns an empty string.
            return UrlInfo.BuildUrl(
                (_isTopView
                    ? Control.AzureBackupReport_Event
                    : Control.SpaceExchangeServer_AzureBackupReportEvent),
                _menu.UserId, _menu.PackageId, _menu.OrgId,
                new QueryParams
                {
                    { QueryParam.Id, GetId() },

                    { QueryParam.AzureBackupsDashboard_CustomerId, _userId.ToString() }
                });
        }

        #endregion

        #region Event handlers

        private async Task DateChanged(DateTime? date)
        {
            // A cleared date is ignored, leaving both the URL and the table unchanged.
            if (date is not null)
            {
                _date = date.Value;

                NavManager.NavigateTo(GetUrl());
                await _table.Reload(true);
            }
        }

        private async Task SelectedUserChanged(IntKeyValueUi user)
        {
            // Key 0 here is the "All" entry added during initialization.
            _userId = user.Key;

            NavManager.NavigateTo(GetUrl());
            await _table.Reload(true);
        }

        private async Task ResultChagned(BackupReportEventResultTypeUi? result)
        {
            // A cleared result is ignored, like a cleared date.
            if (result is not null)
            {
                _result = result.Value;

                NavManager.NavigateTo(GetUrl());
                await _table.Reload(true);
            }
        }

        #endregion
    }
}
