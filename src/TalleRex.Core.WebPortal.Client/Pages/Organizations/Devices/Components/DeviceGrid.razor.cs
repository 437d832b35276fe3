/*
 * Shows a page of devices in a table and keeps a set of filters (status, score band, property,
 * organization, location, online only) that shape both the table query and the filter dropdowns.
 * The Filter property turns the current filter values into one query object, which both the paged
 * table fetch and PopulateFilters send to the devices controller. On startup, saved filters are
 * read from browser session storage, applied, loaded into the dropdowns and then checked against
 * the options the server returned. Each filter change handler updates its value, reloads the
 * dropdown counts and the table at the same time, and then writes the filter state back to session
 * storage. Helper methods turn each device row into display text, CSS classes and status icons for
 * the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components
{
    public partial class DeviceGrid
    {
        /// <summary>
        /// Filled by the component reference in the markup; it is null until the first render has
        /// finished.
        /// </summary>
        SimpleTable<DeviceRow> _table;
        SimpleTable<DeviceRow> Table => _table;
        /// <summary>
        /// Becomes true once the extra render in OnAfterRender has happened, so that render is
        /// requested only once.
        /// </summary>
        bool _tableRefPropagated;

        private ModalDialog _friendlyNameDialog;
        private DeviceRow _currentRow;
        private string _downloadAgentUrl;
        private string _latestAgentVersion;
        private string _friendlyName;
        private AuthUser _currentUser;
        private bool _canRecheckCloudUpdateStatus;
        /// <summary>
        /// Holds the rows selected in the table and starts empty rather than null;
        /// OnTableSelectionChanged replaces it.
        /// </summary>
        private DeviceRow[] _selectedRows = Array.Empty<DeviceRow>();
        private string _screenConnectUrl;
        private bool _isMigrationDashboardVisible;

        /// <summary>
        /// Set only at the end of OnInitializedAsync, after the restored filters have been checked
        /// against the loaded options.
        /// </summary>
        private bool _filtersReady;

        [Inject] public IJSRuntime Js { get; set; }
        [Inject] public AuthStateProvider AuthStateProvider { get; set; }
        [Inject] public NavigationManager NavManager { get; set; }
        [Inject] public IDevicesController DevicesController { get; set; }
        [Inject] public IOrganizationSharedController OrganizationSharedController { get; set; }
        [Parameter] public int? OrgItemId { get; set; }
        [Parameter] public int? PackageId { get; set; }
        [Parameter] public int UserId { get; set; }

        // Mobile dropdown state
        private bool _mobileActionsOpen;
        private bool _mobileFiltersOpen;

        /// <summary>
        /// Opening one mobile panel closes the other, so at most one is open; closing one leaves
        /// the other as it was.
        /// </summary>
        private void ToggleMobileActions()
        {
            _mobileActionsOpen = !_mobileActionsOpen;
            if (_mobileActionsOpen)
            {
                _mobileFiltersOpen = false;
            }
        }

        private void ToggleMobileFilters()
        {
            _mobileFiltersOpen = !_mobileFiltersOpen;
            if (_mobileFiltersOpen)
            {
                _mobileActionsOpen = false;
            }
        }

        private void CloseMobilePanels()
        {
            _mobileActionsOpen = false;
            _mobileFiltersOpen = false;
        }

        /// <summary>
        /// True when either route value is missing. In that case the organization comes from the
        /// organization dropdown (OrganizationId) and not from OrgItemId; for example OrgItemId 5
        /// with no PackageId still counts as general.
        /// </summary>
        private bool IsGeneral => OrgItemId == null || PackageId == null;
        private DeviceFilterStatusUi StatusFilterValue { get; set; }
        private List<DropdownSelectorItem<DeviceFilterStatusUi?>> _statusFilterItems = new();
        private List<DexBandUi> BandFilterValues { get; set; } = new();
        private List<DropdownSelectorItem<DexBandUi>> _bandFilterItems = new();

        private string PropertyFilterValue { get; set; }
        private List<DropdownSelectorItem<string>> _propertyFilterItems = new();
        private List<DropdownSelectorGroup<string>> _propertyFilterGroups = new();
        private List<DropdownSelectorItem<int>> _organizationItems = new();
        private List<DropdownSelectorItem<int>> _locationItems = new();
        private List<DropdownSelectorGroup<int>> _locationGroups = new();
        private int SelectedLocation { get; set; }
        private bool IsOnlineOnly { get; set; }
        private int OrganizationId { get; set; }

        private DevicePropertyFilterModelUi _propertyFilterValue = new();

        /// <summary>
        /// Passes the table's paging filter together with the current device filter to the
        /// controller through its cancellable proxy, so a newer table request can cancel one still
        /// in flight.
        /// </summary>
        private Task<SimpleTablePagedData<DeviceRow>> GetDevicesPaged(SimpleTablePagedFilter filter, System.Threading.CancellationToken token)
            => TableDataHelper.ForSimpleTable((DevicesController as ICancellableProxy<IDevicesController>).Cancellable(x => x.GetDevicesPaged(filter.ToDto(Filter)), token));

        /// <summary>
        /// Built anew on every read, so it always reflects the filter values at that moment. An
        /// empty band list is sent as null rather than as an empty array.
        /// </summary>
        private DeviceTablePagedFilter Filter => new()
        {
            OrgItemId = IsGeneral ? OrganizationId : OrgItemId.GetValueOrDefault(),
            WithInfo = true,
            FilterStatus = StatusFilterValue,
            FilterBands = BandFilterValues.Count > 0 ? BandFilterValues.ToArray() : null,
            PropertyFilter = _propertyFilterValue,
            OrganizationLocationId = SelectedLocation,
            IsOnlineOnly = IsOnlineOnly
        };


        /// <summary>
        /// The order matters: saved filters must be applied before PopulateFilters runs, because
        /// PopulateFilters queries with Filter, and the result can only be checked after the
        /// dropdown lists exist.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _currentUser = await AuthStateProvider.GetCurrentUser();
            // A missing user gives false here, because the null-conditional call yields null and
            // null == true is false.
            _canRecheckCloudUpdateStatus = _currentUser?.HasPermission(PeerPerm.SpaceExchangeServerDevices, RoleAccessTypeUi.Write) == true;
            _bandFilterItems = Enum.GetValues<DexBandUi>()
                .Select(b => new DropdownSelectorItem<DexBandUi>(b, LocalizationHelper.Localize(b)))
                .ToList();

            // Session storage is read while the two agent requests run, so these three calls
            // overlap.
            var savedFilterStateTask = LoadFilterState();

            var agentUrlTask = DevicesController.GetDownloadAgentUrl();
            var agentVersionTask = DevicesController.GetLatestAgentVersionNumber();

            var savedFilterState = await savedFilterStateTask;
            ApplyFilterState(savedFilterState);

            await Task.WhenAll(
                LoadMigrationSettings(),
                PopulateFilters(true, true, true),
                BindOrganizationsList(),
                agentUrlTask,
                agentVersionTask
            );

            // Reading Result does not block here, because both tasks are already finished after
            // the WhenAll.
            _downloadAgentUrl = agentUrlTask.Result;
            _latestAgentVersion = agentVersionTask.Result;

            ValidateRestoredFilters();
            _filtersReady = true;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Forces one more render after _table has been set, so markup that reads Table on the
        /// first render sees the reference on the next one.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (!_tableRefPropagated && _table is not null)
            {
                _tableRefPropagated = true;
                StateHasChanged();
            }

            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task so it can sit inside the WhenAll. It
        /// relies on _currentUser having been set earlier in OnInitializedAsync.
        /// </summary>
        private Task LoadMigrationSettings()
        {
            _isMigrationDashboardVisible = OrgItemId.HasValue && PackageId.HasValue && AuthHelper.HasPermission(_currentUser, PeerPerm.SpaceExchangeServerOrganizations, RoleAccessTypeUi.Write);
            return Task.CompletedTask;
        }

        /// <summary>
        /// With no saved state, only status, band and property go back to their defaults;
        /// IsOnlineOnly, OrganizationId and SelectedLocation keep their current values.
        /// </summary>
        private void ApplyFilterState(DeviceGridFilterState saved)
        {
            if (saved is null)
            {
                StatusFilterValue = DeviceFilterStatusUi.None;
                BandFilterValues = new List<DexBandUi>();
                PropertyFilterValue = DevicePropertyFilterUi.None.ToString();
                return;
            }

            IsOnlineOnly = saved.IsOnlineOnly;
            OrganizationId = saved.OrganizationId;
            SelectedLocation = saved.SelectedLocation;
            // A stored number that is not a defined status member falls back to None and is not
            // cast blindly.
            StatusFilterValue = Enum.IsDefined(typeof(DeviceFilterStatusUi), (DeviceFilterStatusUi)saved.StatusFilter)
                ? (DeviceFilterStatusUi)saved.StatusFilter
                : DeviceFilterStatusUi.None;
            // Band values that do not match a defined member are dropped, and a null array gives
            // an empty list.
            BandFilterValues = saved.BandFilters?
                .Where(b => Enum.IsDefined(typeof(DexBandUi), (DexBandUi)(byte)b))
                .Select(b => (DexBandUi)(byte)b)
                .ToList() ?? new List<DexBandUi>();

            if (!string.IsNullOrEmpty(saved.PropertyFilter))
            {
                PropertyFilterValue = saved.PropertyFilter;
                // A grouped key has the form "member/value", so the part before the slash is
                // parsed as the property kind and the part after it becomes Name. A key without a
                // slash puts the same text in both parts. If the parse fails, an empty model is
                // used.
                var parts = saved.PropertyFilter.Split('/');
                _propertyFilterValue = Enum.TryParse<DevicePropertyFilterUi>(parts.First(), out var propVal)
                    ? new() { Name = parts.Last(), Value = propVal }
                    : new();
            }
            else
            {
                PropertyFilterValue = DevicePropertyFilterUi.None.ToString();
            }
        }

        Task OnTableSelectionChanged(DeviceRow[] rows)
        {
            _selectedRows = rows;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Resets restored values that no longer match an option. Only _locationItems is searched
        /// for the location; when locations come grouped, that list holds just the 0 and -1
        /// entries.
        /// </summary>
        private void ValidateRestoredFilters()
        {
            if (!_locationItems.Any(l => l.Key == SelectedLocation))
                SelectedLocation = 0;

            if (!string.IsNullOrEmpty(PropertyFilterValue))
            {
                // A valid property key can be a flat item or an item in any group, so both are
                // gathered before the Contains check.
                var allPropertyFilterKeys = _propertyFilterItems.Select(p => p.Key)
                    .Concat(_propertyFilterGroups.SelectMany(g => g.Items.Select(i => i.Key)));
                if (!allPropertyFilterKeys.Contains(PropertyFilterValue))
                {
                    PropertyFilterValue = DevicePropertyFilterUi.None.ToString();
                    _propertyFilterValue = new();
                }
            }
        }

        /// <summary>
        /// All three flags default to true, so a call with no arguments reloads every dropdown.
        /// Status and property options come from one request; locations come from a second request
        /// that runs at the same time.
        /// </summary>
        async Task PopulateFilters(bool reloadStatusFilter = true, bool reloadPropertyFilter = true,
            bool reloadLocationsFilter = true)
        {
            if (!reloadStatusFilter && !reloadPropertyFilter && !reloadLocationsFilter) return;
            var filtersTask = reloadStatusFilter || reloadPropertyFilter ? DevicesController.GetDevicesFilters(Filter) : null;
            var locationsTask = reloadLocationsFilter ? DevicesController.GetDevicesOrgLocations(Filter) : null;

            DeviceFiltersModel filters = null;
            if (filtersTask is not null)
            {
                try
                {
                    filters = await filtersTask;
                }
                catch (Exception e)
                {
                    // A failed request shows a toast and leaves the existing status and property
                    // options as they were.
                    await ErrorHelper.ToastError(Js, e);
                }
            }

            if (filters is not null)
            {
                if (reloadStatusFilter && filters.StatusFilter != null)
                {
                    // Each option label is the localized status followed by its device count in
                    // parentheses.
                    _statusFilterItems = filters.StatusFilter.Select(x =>
                        new DropdownSelectorItem<DeviceFilterStatusUi?>(x.Key, $"{LocalizationHelper.Localize(x.Key)} ({x.Value})")).ToList();
                }

                if (reloadPropertyFilter && filters.PropertyFilter != null)
                {
                    // The first group has an empty title and holds only the "None" key, labeled as
                    // all properties, so there is always a way to clear the property filter.
                    _propertyFilterGroups = new List<DropdownSelectorGroup<string>>
                    {
                        new DropdownSelectorGroup<string>("",
                            new[] { new DropdownSelectorItem<string>(DevicePropertyFilterUi.None.ToString(), LocalizationHelper.Localize(this, "AllProperties")) })
                    };

                    // Property kinds that have sub-items become groups whose item keys are
                    // "member/value", the form that ApplyFilterState and PropertyFilterChanged
                    // split on. Migration status items get a localized label when their name
                    // parses as that enum; other items show their raw name and count.
                    _propertyFilterGroups = _propertyFilterGroups.Concat(filters.PropertyFilter
                            .Where(x => x.Items is { Count: > 0 })
                            .Select(x => new DropdownSelectorGroup<string>(string.Format(LocalizationHelper.Localize(x.Value), x.Count), x.Items.Select(y
                                        => new DropdownSelectorItem<string>(
                                            x.Value.ToString() + "/" + y.Value,
                                            x.Value == DevicePropertyFilterUi.AzureAdMigrationStatus && Enum.TryParse<AzureAdMigrationStatusUi>(y.Name, out var migrationState)
                                                ? $"{LocalizationHelper.Localize(migrationState)} ({y.Count})"
                                                : $"{y.Name} ({y.Count})"))
                                    .ToArray())))
                        .ToList();

                    // Property kinds with no sub-items become flat options keyed by the member
                    // name alone. The localized text is used as a format string, and the count
                    // fills its placeholder.
                    _propertyFilterItems = filters.PropertyFilter
                        .Where(x => x.Items is not { Count: > 0 })
                        .Select(x => new DropdownSelectorItem<string>(x.Value.ToString(), string.Format(LocalizationHelper.Localize(x.Value), x.Count)))
                        .ToList();
                }
            }

            OrganizationLocationUi[] locations = null;
            if (locationsTask is not null)
            {
                try
                {
                    locations = await locationsTask;
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(Js, e);
                }
            }

            if (locations is not null)
            {
                // Key 0 means all locations and -1 means devices with no location. Both are always
                // listed first.
                var defaultItems = new List<DropdownSelectorItem<int>>
                {
                    new(0, LocalizationHelper.Localize(this, "AllLocations")),
                    new(-1, LocalizationHelper.Localize(this, "NoLocations"))
                };

                // With one organization chosen, locations form one flat list sorted by name.
                // Across all organizations, they are grouped by organization name, and groups and
                // items are sorted by text.
                if (Filter.OrgItemId > 0)
                {
                    _locationItems = defaultItems.Concat(locations
                        .Select(x => new DropdownSelectorItem<int>(x.Id, x.LocationName ?? ""))
                        .OrderBy(x => x.Label)
                    ).ToList();
                    _locationGroups = new();
                }
                else
                {
                    _locationItems = defaultItems;
                    // Each id passes through a string key in the middle grouping step and is
                    // parsed back to int. A key that fails to parse becomes 0, which is the
                    // all-locations key.
                    _locationGroups = locations
                        .GroupBy(x => x.ItemName)
                        .Select(org => new DropdownSelectorGroup<string>(
                            org.Key ?? "",
                            org.Select(x => new DropdownSelectorItem<string>(x.Id.ToString(), x.LocationName ?? ""))
                                .OrderBy(x => x.Label)
                                .ToArray()
                        ))
                        .OrderBy(x => x.Text)
                        .Select(g => new DropdownSelectorGroup<int>(
                            g.Text,
                            g.Items.Select(i => new DropdownSelectorItem<int>(int.TryParse(i.Key?.ToString(), out var id) ? id : 0, i.Label)).ToArray()
                        ))
                        .ToList();
                }
            }

            // Called here because this method also runs from event handlers, after awaits, where
            // the new option lists would otherwise not show.
            StateHasChanged();
        }

        async Task BindOrganizationsList()
        {
            try
            {
                var organizations = await OrganizationSharedController.GetOrganizationsDevices();
                // Key 0 stands for all hosted organizations and stays first; the real
                // organizations follow, sorted by name. On failure a toast is shown and the
                // previous list is kept.
                _organizationItems =
                [
                    new DropdownSelectorItem<int>(0, LocalizationHelper.Localize(this, "AllHostedOrgs")),
                    ..organizations.Select(x => new DropdownSelectorItem<int>(x.OrgItemId, x.Name)).OrderBy(x => x.Label)
                ];
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        private object BuildCustomerDevicesPageUrl(int id, int orgItemId, int packageId)
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Devices,
                packageId: packageId,
                orgItemId: orgItemId,
                queryParams: new()
                {
                    { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, id.ToString() },
                }
            );
        }

        /// <summary>
        /// A null giud becomes an empty account id value, because a nullable Guid with no value
        /// converts to an empty string.
        /// </summary>
        private string BuildDetailsUrl(System.Guid? giud, int id, int orgItemId, int packageId)
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails,
                userId: UserId,
                packageId: packageId,
                orgItemId: orgItemId,
                queryParams: new()
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, giud.ToString() },
                    { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, id.ToString() },
                }
            );
        }

        /// <summary>
        /// The rename is sent only when both a row and a name are present, but the success toast
        /// and the table reload run in either case. The spinner is disposed when the using block
        /// ends, and also when an exception is thrown.
        /// </summary>
        private async Task SetFriendlyName()
        {
            try
            {
                await using (var _ = await JsHelper.ShowSpinner(Js))
                {
                    if (_currentRow is not null && _friendlyName is not null)
                    {
                        await DevicesController.SetFriendlyName(_currentRow.Id, _friendlyName);
                    }
                    await JsHelper.ToastSuccess(Js);
                    await Table.Reload(false);
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        #region aux methods

        /// <summary>
        /// Online and offline devices both show the last heartbeat time in the same localized text;
        /// any other status gives no text.
        /// </summary>
        private string GetConnectStatusInfoText(DeviceRow device)
        {
            return device.ConnectStatus switch
            {
                DeviceConnectStatusUi.NotActive => null,
                DeviceConnectStatusUi.Online => string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat),
                DeviceConnectStatusUi.Offline => string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat),
                _ => null
            };
        }

        private string GetAgentVersionInfo(DeviceRow device)
        {
            return device.AgentVersion ?? LocalizationHelper.Localize(this, "NoInfo");
        }

        /// <summary>
        /// Marks the version in red when it is older than the latest one. For example, "1.2.3"
        /// against "1.3.0" compares below zero and gives "red-font", while an equal or newer
        /// version gives an empty class. If either version is missing, no class is set.
        /// </summary>
        private string GetAgentVersionCss(DeviceRow device)
        {
            var version = device.AgentVersion;
            if (version is null || _latestAgentVersion is null)
            {
                return string.Empty;
            }

            var deviceVersion = new Version(version);
            if (deviceVersion.CompareTo(new Version(_latestAgentVersion)) >= 0)
            {
                return string.Empty;
            }

            return "red-font";
        }

        /// <summary>
        /// Only the exact string "Ok" counts as healthy; null means no report, and any other text
        /// is shown as no antivirus.
        /// </summary>
        private IconWithPopoverModel GetAntivirusStatus(DeviceRow device)
        {
            return device.AntivirusStatus switch
            {
                "Ok" => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(this, "AntivirusOk"),
                    ColorStyle.Success),
                null => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(this, "NoInfo"), ColorStyle.Warning),
                _ => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(this, "NoAntivirus"),
                    ColorStyle.Danger)
            };
        }

        /// <summary>
        /// The popover lists a header line first and then one "name free/size" line per disk, with
        /// disks whose status is NotOk marked. The icon turns to the danger color when any disk is
        /// NotOk.
        /// </summary>
        private IconWithPopoverModel GetDeviceSpaceStatus(DeviceRow device)
        {
            if (device.LogicalDisks is null)
            {
                return IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(this, "NoInfo"), ColorStyle.Warning);
            }

            var popoverMessages = new List<PopoverMessageModel>
            {
                IconWithPopoverHelper.GetPopoverMessageModel(LocalizationHelper.Localize(this, "FreeSpaceTotalSpace"))
            };
            popoverMessages.AddRange(device.LogicalDisks.Select(x => IconWithPopoverHelper.GetPopoverMessageModel(x.Name + " " +
                                                                                                                  x.FreeSpaceGB + "/" +
                                                                                                                  x.SizeGB, x.DeviceSpaceStatus == DiskSpaceStatus.NotOk)));

            var message = device.LogicalDisks.Any(x => x.DeviceSpaceStatus == DiskSpaceStatus.NotOk) ? LocalizationHelper.Localize(this, "LowSpace") : LocalizationHelper.Localize(this, "FreeSpaceIsOk");
            return IconWithPopoverHelper.GetStatusIconWithMessages(message, popoverMessages.ToArray(),
                device.LogicalDisks.Any(x => x.DeviceSpaceStatus == DiskSpaceStatus.NotOk) ? ColorStyle.Danger : ColorStyle.Success);
        }

        private IconWithPopoverModel GetFirewallStatus(DeviceRow device)
        {
            if (device.FirewallStatus is null)
            {
                return IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(this, "FirewallNoInformation"), ColorStyle.Warning);
            }

            // Home/work and public networks must both be on. A missing domain network value counts
            // as on, so devices that do not report it are not marked disabled.
            var status = device.FirewallStatus;
            var allEnabled = status.IsHomeOrWorkNetworksEnabledReported
                             && status.IsPublicNetworksEnabledReported
                             && (status.IsDomainNetworksEnabledReported is null || status.IsDomainNetworksEnabledReported.Value);
            return IconWithPopoverHelper.GetStatusIconWithTitle(
                allEnabled ? LocalizationHelper.Localize(this, "FirewallEnabled") : LocalizationHelper.Localize(this, "FirewallDisabled"),
                allEnabled ? ColorStyle.Success : ColorStyle.Danger);
        }

        /// <summary>
        /// Maps each known update status to a localized title and color. Critical and SLA breach
        /// titles also get the breach reasons appended. Any value not listed throws
        /// ArgumentOutOfRangeException, so a new status member needs a case here.
        /// </summary>
        private IconWithPopoverModel GetUpdatesStatus(DeviceRow device)
        {
            return device.UpdatesStatus switch
            {
                DeviceStatusUi.Ok => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.Ok), ColorStyle.Success),
                DeviceStatusUi.Critical => IconWithPopoverHelper.GetStatusIconWithTitle(AppendSlaReason(LocalizationHelper.Localize(DeviceStatusUi.Critical), device.SlaBreachReason), ColorStyle.Danger),
                DeviceStatusUi.TooManyUpdates => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.TooManyUpdates), ColorStyle.Warning900),
                DeviceStatusUi.Rebooting => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.Rebooting), ColorStyle.Warning),
                DeviceStatusUi.Installing => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.Installing), ColorStyle.Info),
                DeviceStatusUi.SlaBreach => IconWithPopoverHelper.GetStatusIconWithTitle(AppendSlaReason(LocalizationHelper.Localize(DeviceStatusUi.SlaBreach), device.SlaBreachReason), ColorStyle.Fusion900),
                DeviceStatusUi.NotGrouped => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.NotGrouped), ColorStyle.Fusion900),
                // The statuses that the devices service gives (DevicesService.DeviceStatus), each shown as its like above.
                DeviceStatusUi.UpToDate => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.UpToDate), ColorStyle.Success),
                DeviceStatusUi.NotInstalledUpdatesErr => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.NotInstalledUpdatesErr), ColorStyle.Danger),
                DeviceStatusUi.NotInstalledUpdates => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.NotInstalledUpdates), ColorStyle.Warning900),
                DeviceStatusUi.UpdatingNow => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.UpdatingNow), ColorStyle.Info),
                DeviceStatusUi.WinUpdateError or DeviceStatusUi.OperaionSystemVersionErr => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(device.UpdatesStatus), ColorStyle.Danger),
                DeviceStatusUi.Unknown => IconWithPopoverHelper.GetStatusIconWithTitle(LocalizationHelper.Localize(DeviceStatusUi.Unknown), ColorStyle.Warning),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Treats the reason as flags and adds one localized part for each of the three known
        /// flags. For example, OsTooOld plus RebootPastSla gives "title — os text + reboot text". A
        /// nonzero value with none of these flags set returns the title unchanged.
        /// </summary>
        private string AppendSlaReason(string baseTitle, SlaBreachReasonUi reason)
        {
            if (reason == SlaBreachReasonUi.None)
                return baseTitle;

            var parts = new List<string>();
            if (reason.HasFlag(SlaBreachReasonUi.OsTooOld))
                parts.Add(LocalizationHelper.Localize(SlaBreachReasonUi.OsTooOld));
            if (reason.HasFlag(SlaBreachReasonUi.RebootPastSla))
                parts.Add(LocalizationHelper.Localize(SlaBreachReasonUi.RebootPastSla));
            if (reason.HasFlag(SlaBreachReasonUi.HasUnapprovedPatches))
                parts.Add(LocalizationHelper.Localize(SlaBreachReasonUi.HasUnapprovedPatches));

            return parts.Count > 0 ? $"{baseTitle} — {string.Join(" + ", parts)}" : baseTitle;
        }

        /// <summary>
        /// The domain network row is left out when the device did not report it, so the popup shows
        /// two or three rows. A device with no firewall data gives an empty array.
        /// </summary>
        private DeviceFirewallPopup.FirewallItem[] GetFirewallPopupItems(DeviceRow device)
        {
            var fw = device.FirewallStatus;
            if (fw is null) return Array.Empty<DeviceFirewallPopup.FirewallItem>();

            var items = new List<DeviceFirewallPopup.FirewallItem>();
            if (fw.IsDomainNetworksEnabledReported is not null)
                items.Add(new DeviceFirewallPopup.FirewallItem(LocalizationHelper.Localize(this, "DomainNetwork"), fw.IsDomainNetworksEnabledReported.Value));
            items.Add(new DeviceFirewallPopup.FirewallItem(LocalizationHelper.Localize(this, "HomeOrWorkNetwork"), fw.IsHomeOrWorkNetworksEnabledReported));
            items.Add(new DeviceFirewallPopup.FirewallItem(LocalizationHelper.Localize(this, "PublicNetwork"), fw.IsPublicNetworksEnabledReported));

            return items.ToArray();
        }

        /// <summary>
        /// A null selection clears the status filter to None. Dropdown counts and table rows reload
        /// at the same time, and the state is saved only after both finish.
        /// </summary>
        private async Task StatusFilterChanged(DeviceFilterStatusUi? filter)
        {
            StatusFilterValue = filter ?? DeviceFilterStatusUi.None;
            await Task.WhenAll(PopulateFilters(), Table.Reload());
            await SaveFilterState();
        }

        private async Task BandFilterChanged(IReadOnlyList<DexBandUi> filters)
        {
            BandFilterValues = filters?.ToList() ?? new List<DexBandUi>();
            await Task.WhenAll(PopulateFilters(), Table.Reload());
            await SaveFilterState();
        }

        /// <summary>
        /// Any value other than the first three, including values that are not defined members,
        /// gets the critical class. ScoreBandClass below follows the same rule.
        /// </summary>
        private static string BandClass(DexBandUi band) => band switch
        {
            DexBandUi.Healthy => "dex-band-pill--healthy",
            DexBandUi.Caution => "dex-band-pill--caution",
            DexBandUi.Degraded => "dex-band-pill--degraded",
            _ => "dex-band-pill--critical"
        };

        private static string ScoreBandClass(DexBandUi band) => band switch
        {
            DexBandUi.Healthy => "dex-score-badge--healthy",
            DexBandUi.Caution => "dex-score-badge--caution",
            DexBandUi.Degraded => "dex-score-badge--degraded",
            _ => "dex-score-badge--critical"
        };

        /// <summary>
        /// Lists the localized names of every flag set in reasons, skipping None, in ascending enum
        /// value order. Null or None gives the localized "all good" text instead.
        /// </summary>
        private string BuildReasonsTooltip(DexReasonUi? reasons)
        {
            if (reasons is null or DexReasonUi.None) return LocalizationHelper.Localize(this, "AllGood");

            var list = Enum.GetValues<DexReasonUi>()
                .Where(r => r != DexReasonUi.None && reasons.Value.HasFlag(r))
                .Select(r => LocalizationHelper.Localize(r));
            return string.Join(", ", list);
        }

        /// <summary>
        /// Uses the same "member/value" split as ApplyFilterState. A null filter gives a null parts
        /// array, the parse fails, and an empty property model results.
        /// </summary>
        private async Task PropertyFilterChanged(string filter)
        {
            PropertyFilterValue = filter;
            var parts = filter?.Split('/');
            _propertyFilterValue = Enum.TryParse<DevicePropertyFilterUi>(parts?.First(), out var propVal)
                ? new() { Name = parts!.Last(), Value = propVal }
                : new();
            await Task.WhenAll(PopulateFilters(), Table.Reload());
            await SaveFilterState();
        }

        /// <summary>
        /// Changing the online-only setting, the organization or the location clears the status,
        /// band and property filters, because their options and counts depend on those values.
        /// </summary>
        private async Task IsOnlineChanged(bool isOnlineOnly)
        {
            IsOnlineOnly = isOnlineOnly;
            ResetFilters();
            await Task.WhenAll(PopulateFilters(), Table.Reload());
            await SaveFilterState();
        }

        private async Task OrganizationChanged(int? id)
        {
            OrganizationId = id ?? 0;
            // The location is reset because location ids belong to the organization that was
            // chosen before.
            SelectedLocation = 0;
            ResetFilters();
            await Task.WhenAll(PopulateFilters(), Table.Reload());
            await SaveFilterState();
        }

        private async Task LocationChanged(int? selectedLocation)
        {
            SelectedLocation = selectedLocation ?? 0;
            ResetFilters();
            // The location list is not reloaded here, because it does not depend on the location
            // that was picked.
            await Task.WhenAll(PopulateFilters(reloadLocationsFilter: false), Table.Reload());
            await SaveFilterState();
        }

        /// <summary>
        /// The saved state is scoped to the user and the route organization; a missing value gives
        /// 0 in the key.
        /// </summary>
        private string FilterStateKey => $"cynedex_device_filters_{_currentUser?.UserId ?? 0}_{OrgItemId ?? 0}";
        private string FilterReturnKey => FilterStateKey + "_return";

        /// <summary>
        /// Every save also sets the return flag, which LoadFilterState requires before it restores
        /// anything. Storage failures are swallowed, so a failed save never stops a filter change.
        /// </summary>
        private async Task SaveFilterState()
        {
            var state = new DeviceGridFilterState
            {
                StatusFilter = (int)StatusFilterValue,
                BandFilters = BandFilterValues.Select(b => (int)b).ToArray(),
                PropertyFilter = PropertyFilterValue,
                SelectedLocation = SelectedLocation,
                IsOnlineOnly = IsOnlineOnly,
                OrganizationId = OrganizationId,
            };
            try
            {
                await Js.InvokeVoidAsync("sessionStorage.setItem", FilterStateKey, JsonSerializer.Serialize(state));
                await Js.InvokeVoidAsync("sessionStorage.setItem", FilterReturnKey, "1");
            }
            catch { }
        }

        /// <summary>
        /// Reads the return flag and then removes it, so a saved state is restored once per save.
        /// Without a new save, the next load starts from the defaults. A missing flag or state, or
        /// any interop or JSON error, returns null, which ApplyFilterState treats as the defaults.
        /// </summary>
        private async Task<DeviceGridFilterState> LoadFilterState()
        {
            try
            {
                var returnFlag = await Js.InvokeAsync<string>("sessionStorage.getItem", FilterReturnKey);
                await Js.InvokeVoidAsync("sessionStorage.removeItem", FilterReturnKey);
                if (string.IsNullOrEmpty(returnFlag))
                    return null;

                var json = await Js.InvokeAsync<string>("sessionStorage.getItem", FilterStateKey);
                if (string.IsNullOrEmpty(json)) return null;
                return JsonSerializer.Deserialize<DeviceGridFilterState>(json);
            }
            catch { return null; }
        }

        /// <summary>
        /// Resets both the dropdown key and the parsed property model, so the table query and the
        /// dropdown stay in step.
        /// </summary>
        private void ResetFilters()
        {
            StatusFilterValue = DeviceFilterStatusUi.None;
            BandFilterValues = new List<DexBandUi>();
            PropertyFilterValue = DevicePropertyFilterUi.None.ToString();
            _propertyFilterValue = new();
        }

        /// <summary>
        /// Requires both PackageId and OrgItemId; reading Value on a missing one throws
        /// InvalidOperationException.
        /// </summary>
        private void NavigateToT2TMigrationStatus()
        {
            NavManager.NavigateTo(
                UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_DevicesT2TMigrationStatus,
                    packageId: PackageId!.Value,
                    orgItemId: OrgItemId!.Value
                ),
                forceLoad: false,
                replace: false);
        }

        #endregion
    }
}
