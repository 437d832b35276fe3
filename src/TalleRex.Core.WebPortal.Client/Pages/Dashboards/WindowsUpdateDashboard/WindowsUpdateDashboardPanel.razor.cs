/*
 * Drives the panel's data flow. Initialization reads the user, fetches the quality thresholds
 * (and, in general mode, the org list at the same time), and then loads the aggregates. The
 * aggregates carry the chart counts and the filter option lists. The device table pulls its pages
 * through a callback that sends the same org, filters, status and thresholds, so the table and
 * charts stay consistent. Every change to the org, the thresholds or a filter reloads the
 * aggregates and then the table.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard;

public partial class WindowsUpdateDashboardPanel : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject] private IWindowsUpdateDashboardController DashboardController { get; set; } = default!;

    // null = General Dashboard (spanning multiple orgs)
    // non-null = Organization Dashboard (scoped to this org)
    [Parameter] public int? OrgItemId { get; set; }

    [Parameter] public int UserId { get; set; }

    private AuthUser? _currentUser;
    private bool _canEditSettings;
    private WindowsUpdateDashboardSettings? _settingsDialog;
    private WudDeviceUi? _selectedDevice;
    private string? _screenConnectUrl;
    private string? _openFilter;
    private WudStatus? _statusFilter;

    private bool IsGeneral => OrgItemId == null;
    /// <summary>
    /// An org-scoped panel always counts as customer scoped. A general panel counts as customer
    /// scoped only once a specific org (id above 0) has been picked.
    /// </summary>
    private bool IsCustomerScoped => !IsGeneral || _selectedOrgItemId > 0;

    /// <summary>
    /// Holds 0 for all customers in general mode. In org-scoped mode it is set to OrgItemId at
    /// initialization.
    /// </summary>
    private int _selectedOrgItemId;

    protected override async Task OnInitializedAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();
        // Settings are editable only when the role is Administrator and the user also holds Edit
        // permission for this dashboard.
        _canEditSettings = _currentUser?.Role == UserRoleUi.Administrator
            && AuthHelper.HasPermission(_currentUser!, PeerPerm.WindowsUpdateDashboard, RoleAccessTypeUi.Edit);

        // Started before the branch so that, in general mode, the thresholds and the org list are
        // fetched concurrently.
        var thresholdsTask = DashboardController.GetQualityThresholds();

        if (IsGeneral)
        {
            var orgsTask = DashboardController.GetOrgsWithAgentDevices(UserId);
            await Task.WhenAll([thresholdsTask, orgsTask]);
            _orgs = orgsTask.Result;
        }
        else
        {
            _selectedOrgItemId = OrgItemId!.Value;
        }

        // Awaiting again is needed in the org-scoped branch. In general mode the task has already
        // completed.
        var thresholds = await thresholdsTask;
        _qualityCurrentMaxDays = thresholds.CurrentMaxDays;
        _qualityExposedMaxDays = thresholds.ExposedMaxDays;

        // Runs after the thresholds are stored, so the first aggregate request uses the server
        // values rather than the defaults.
        await LoadAggregates();

        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadAggregates()
    {
        _aggregates = await DashboardController.GetUpdateAggregates(new WudAggregatesRequest
        {
            OrgItemId = _selectedOrgItemId,
            UserId = UserId,
            OsTypes = _osTypes.ToArray(),
            OsEditions = _osEditions.ToArray(),
            OsDisplayVersions = _osDisplayVersions.ToArray(),
            Locations = _locations.ToArray(),
            QualityCurrentMaxDays = _qualityCurrentMaxDays,
            QualityExposedMaxDays = _qualityExposedMaxDays
        });

        ApplyFilterOptions();
    }

    private void ApplyFilterOptions()
    {
        // Leaves the previous option lists in place when no aggregates came back.
        if (_aggregates == null) return;

        _osEditionOptions = _aggregates.OsEditionOptions;
        _osDisplayVersionOptions = _aggregates.OsDisplayVersionOptions;
        _locationOptions = _aggregates.LocationOptions;
    }

    private async Task OpenSettings()
    {
        _openFilter = null;
        await _settingsDialog!.Open(new WudQualityThresholdsUi
        {
            CurrentMaxDays = _qualityCurrentMaxDays,
            ExposedMaxDays = _qualityExposedMaxDays
        });
    }

    private async Task OnSettingsSaved(WudQualityThresholdsUi thresholds)
    {
        _qualityCurrentMaxDays = thresholds.CurrentMaxDays;
        _qualityExposedMaxDays = thresholds.ExposedMaxDays;

        // Only this handler catches failures and shows them as a toast. The new thresholds stay
        // stored even if the reload fails.
        try
        {
            await LoadAggregates();
            if (_table is not null) await _table.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task<SimpleTablePagedData<WudDeviceUi>> GetDevicesPagedCallback(SimpleTablePagedFilter filter)
    {
        // Combines the table's paging, sort and name search with the panel's own filters, so the
        // page matches what the charts count.
        var data = await DashboardController.GetDevicesForOrgPaged(new WudDevicesPagedRequest
        {
            OrgItemId = _selectedOrgItemId,
            UserId = UserId,
            PageIndex = filter.PageIndex,
            PageSize = filter.PageSize,
            OrderBy = filter.OrderBy,
            OsTypes = _osTypes.ToArray(),
            OsEditions = _osEditions.ToArray(),
            OsDisplayVersions = _osDisplayVersions.ToArray(),
            Locations = _locations.ToArray(),
            NameSearch = filter.FilterValue,
            StatusFilter = _statusFilter,
            QualityCurrentMaxDays = _qualityCurrentMaxDays,
            QualityExposedMaxDays = _qualityExposedMaxDays
        });

        return new SimpleTablePagedData<WudDeviceUi>
        {
            Data = data.Data,
            Total = data.Total
        };
    }

    private async Task OnOrgSelected(int orgItemId)
    {
        _selectedOrgItemId = orgItemId;
        _openFilter = null;
        // All filters are cleared because the option lists come from the previous scope's
        // aggregates and may not apply to the new org.
        _statusFilter = null;
        _osTypes.Clear();
        _osEditions.Clear();
        _osDisplayVersions.Clear();
        _locations.Clear();

        await LoadAggregates();
        if (_table is not null) await _table.Reload(true);
    }
}
