/*
 * Shows one day's check-in entries and lunch reservation for a date, either for the current user
 * or for the account given in the query. Startup runs in a fixed order: permissions, then the
 * authorizer check, then the day data, then the employee name. Each CheckInEvent on the component
 * bus reloads the data, and Dispose removes that subscription. Picking another date rewrites the
 * query string and reloads in place.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/checkin/edit")]
    [Route("/checkin/day")]
    public partial class Edit : ComponentBase, IDisposable
    {
        private PermissionsModel _permissions;
        private DayModel _dayModel;
        private LunchReserveUi _lunchReserve;
        private List<int> _timeEntryIds = new();
        /// <summary>
        /// Public field that nothing here assigns; RefreshForDate refreshes its points table only
        /// when it is non-null.
        /// </summary>
        public CheckPoints Points;
        private string _employee;

        [Inject] private ISystemSettingsController SystemSettingsController { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ICheckInController CheckInController { get; set; }
        [Inject] private ILunchController LunchController { get; set; }
        [Inject] private ComponentBus Bus { get; set; }
        [Inject] private AuthStateProvider Auth { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "user")]
        public int? AccountId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "date")]
        public DateTime Date { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "from")]
        public string FromPage { get; set; }

        private bool _isLoading { get; set; }
        private bool _isAuthorizer;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Must run before LoadModel, because it may reset AccountId to null and LoadModel
            // sends AccountId with its requests.
            await LoadPermissions();
            await CheckIsAuthorizer();

            await LoadModel(true);
            // Reads _dayModel, so it has to follow LoadModel.
            await LoadEmployee();

            Bus.Subscribe<CheckInEvent>(OnCheckInEvent);
        }

        private async Task LoadPermissions()
        {
            // Fetched once per page instance and reused on later calls.
            if (_permissions == null)
            {
                _permissions = await CheckInController.GetPermissionsModel();
            }

            // A null AccountId fails the lifted comparison and stays null. With user=5 and no
            // CanViewAll, AccountId becomes null, so the requests go out with no account.
            if(AccountId > 0 && _permissions.CanViewAll == false)
            {
                AccountId = null;
            }
        }

        private async Task CheckIsAuthorizer()
        {
            // Any failure counts as not an authorizer, including a null current user or a failed
            // authorizers call.
            try
            {
                var currentUser = await Auth.GetCurrentUser();
                var authorizers = await CheckInController.GetAuthorizers();
                _isAuthorizer = authorizers.Any(x => x == currentUser.UserId);
            }
            catch
            {
                _isAuthorizer = false;
            }
        }

        /// <summary>
        /// Only the first load sets the loading flag; event and date reloads refresh without it.
        /// </summary>
        private async Task LoadModel(bool setLoading = false)
        {
            try
            {
                if (setLoading)
                {
                    _isLoading = true;
                }

                _dayModel = await CheckInController.GetDayModel(AccountId, Date);
                _lunchReserve = await LunchController.GetLunchReserveByDate(AccountId, Date);
                // A missing model or Items list gives an empty id list rather than null.
                _timeEntryIds = _dayModel?.Items?.Select(x => x.Id)?.ToList() ?? new List<int>();
            }
            catch
            {
                // On failure, all three values are cleared so nothing from an earlier load stays
                // on screen.
                _dayModel = null;
                _lunchReserve = null;
                _timeEntryIds = new List<int>();
            }
            finally
            {
                if (setLoading)
                {
                    _isLoading = false;
                }
                // Runs in finally, so the page re-renders even after a failed load.
                StateHasChanged();
            }
        }

        private async Task LoadEmployee()
        {
            try
            {
                // The name comes from the first entry's account. With no entries, or an id of 0,
                // _employee keeps its previous value.
                var timeEntry = _dayModel?.Items?.FirstOrDefault();
                if (timeEntry?.Id > 0)
                {
                    var entry = await CheckInController.GetTimeEntry(timeEntry.Id);
                    if (entry?.AccountId > 0)
                    {
                        _employee = await CheckInController.GetEmployeeByAccountId(entry.AccountId);
                    }
                }
            }
            catch
            {
                _employee = null;
            }
        }

        private async Task RefreshForDate(DateTime? date)
        {
            // A null or unchanged date does nothing, which avoids a needless navigation and
            // reload.
            if (!date.HasValue || date.Value == Date)
            {
                return;
            }

            Date = date.Value;
            var queryParams = new Dictionary<string, object>
            {
                { "date", Date.ToString("yyyy-MM-dd") }
            };

            if (AccountId.HasValue)
            {
                queryParams["user"] = AccountId.Value;
            }

            if (!string.IsNullOrEmpty(FromPage))
            {
                queryParams["from"] = FromPage;
            }

            // replace false adds a history entry. forceLoad false keeps this component alive, so
            // the reload below is done by hand.
            NavigationManager.NavigateTo(NavigationManager.GetUriWithQueryParameters(queryParams), forceLoad: false, replace: false);

            _dayModel = null;
            _lunchReserve = null;

            // Unlike the event handler, this path does not call LoadEmployee.
            await LoadModel(false);
            if (Points != null)
            {
                await Points.RefreshPointsTable();
            }
            StateHasChanged();
        }

        private async Task OnCheckInEvent(global::BlazorComponentBus.MessageArgs message, CancellationToken ct)
        {
            await LoadModel(false);
            await LoadEmployee();
            StateHasChanged();
        }

        public void Dispose()
        {
            // Without this, the bus would keep calling OnCheckInEvent on a disposed page.
            Bus.UnSubscribe<CheckInEvent>(OnCheckInEvent);
        }

        private string GetBackUrl()
        {
            return DropDownExtensions.GetBackUrl(FromPage, AccountId, Date);
        }

        private void GoBack()
        {
            NavigationManager.NavigateTo(GetBackUrl());
        }
    }
}
