/*
 * Drives a dashboard of device DEX scores, either across every customer the user can see or for
 * one fixed customer when OrgItemId is supplied. Initialization loads the customer list and score
 * aggregates, and the filter fields then feed two identical request builders, one for aggregates
 * and one for the paged device table. Each filter handler updates its field, reloads the
 * aggregates (and, in the general view, the customer ranking), then sends the table back to its
 * first page. Clicking a device opens a drawer that fetches its stats and takes keyboard focus
 * after rendering. Static helpers turn a score's factors into whole points that add up to the
 * overall score.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using DexReasonUi = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DexReasonUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.DexDashboard;

public partial class DexDashboardPanel : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private IDevicesController DevicesController { get; set; } = null!;
    [Inject] private IDexDashboardController DashboardController { get; set; } = null!;

    /// <summary>
    /// Filled only in the general view; in the single-customer view it stays empty, so
    /// SelectedOrgName yields an empty string there.
    /// </summary>
    private DexOrgUi[] _orgs = Array.Empty<DexOrgUi>();
    private DexRankingRowUi[] _customerRanking = Array.Empty<DexRankingRowUi>();
    private DexAggregatesUi? _aggregates;
    /// <summary>
    /// Bound by the markup reference, so handlers check it for null before reloading in case the
    /// table has not rendered yet.
    /// </summary>
    private SimpleTable<DexDeviceUi> _table = null!;
    /// <summary>
    /// Null until the table's first page callback runs; until then TableTitleWithCount shows the
    /// plain title without a count.
    /// </summary>
    private int? _tableRecordsCount;
    private bool _isLoading = true;

    /// <summary>
    /// Zero means all customers; it matches the "0" entry in OrgItems, and both request builders
    /// send null for any value that is not positive.
    /// </summary>
    private int _selectedOrgItemId;
    /// <summary>
    /// Key of the one filter dropdown that is open, or null when none is; ToggleFilter and
    /// CloseDropdowns keep at most one open.
    /// </summary>
    private string? _openFilter;
    /// <summary>
    /// OS captions and location names picked in the multi-select filters, sent to the server as
    /// arrays.
    /// </summary>
    private HashSet<string> _osTypes = new();
    private HashSet<string> _locations = new();
    /// <summary>
    /// Band and no-score filters exclude each other: setting one through its handler clears the
    /// other.
    /// </summary>
    private DexBandUi? _bandFilter;
    private bool _noScoreFilter;
    /// <summary>
    /// At most one factor is selected; requests send it as DexReasonsMask, or 0 when none is.
    /// </summary>
    private DexReasonUi? _factorFilter;
    private NetworkAdapterConnectionTypeEnumUi? _connectionType;

    private DexDeviceUi? _selectedDevice;
    private DeviceStatsUi? _deviceStats;
    private bool _isDrawerLoading;
    private ElementReference _drawerRef;
    /// <summary>
    /// Set when the drawer opens and consumed by OnAfterRenderAsync, since the drawer element can
    /// only be focused once it has rendered.
    /// </summary>
    private bool _focusDrawerPending;
    private AuthUser? _currentUser;
    private string? _screenConnectUrl;

    private readonly string[] _osTypeOptions = ["Windows 11", "Windows 10", "Windows Server"];
    private string[] _locationOptions = Array.Empty<string>();

    /// <summary>
    /// Every enum value except zero, in declaration order; RescaleFactorPoints uses it as the list
    /// of scorable factors.
    /// </summary>
    private static readonly DexReasonUi[] FactorReasons = Enum.GetValues<DexReasonUi>().Where(r => r != 0).ToArray();

    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public int? PackageId { get; set; }
    [Parameter] public int UserId { get; set; }

    /// <summary>
    /// The general view is the one with no OrgItemId parameter.
    /// </summary>
    private bool IsGeneral => !OrgItemId.HasValue;
    /// <summary>
    /// True in the fixed-customer view, or in the general view once a customer other than "all" is
    /// picked.
    /// </summary>
    private bool IsCustomerScoped => !IsGeneral || _selectedOrgItemId > 0;
    private string SelectedOrgName => _orgs.FirstOrDefault(o => o.OrgItemId == _selectedOrgItemId)?.Name ?? "";

    private string TableTitleWithCount => _tableRecordsCount.HasValue
        ? LocalizationHelper.LocalizeFormat(this, "TableTitleCount",
            LocalizationHelper.Localize(this, "TableTitle"), _tableRecordsCount.Value)
        : LocalizationHelper.Localize(this, "TableTitle");

    private Select2Item[] OrgItems =>
    [
        new Select2Item("0", LocalizationHelper.Localize(this, "AllCustomers")),
        .. _orgs.Select(o => new Select2Item(o.OrgItemId.ToString(), o.Name))
    ];

    /// <summary>
    /// The null entry clears the connection filter; a new list is built on each read so labels
    /// follow the current localization.
    /// </summary>
    private List<DropdownSelectorItem<NetworkAdapterConnectionTypeEnumUi?>> ConnectionTypeItems => new()
    {
        new DropdownSelectorItem<NetworkAdapterConnectionTypeEnumUi?>(null, LocalizationHelper.Localize(this, "ConnectionTypeAll")),
        new DropdownSelectorItem<NetworkAdapterConnectionTypeEnumUi?>(NetworkAdapterConnectionTypeEnumUi.Ethernet, LocalizationHelper.Localize(this, "ConnectionTypeWired")),
        new DropdownSelectorItem<NetworkAdapterConnectionTypeEnumUi?>(NetworkAdapterConnectionTypeEnumUi.WiFi, LocalizationHelper.Localize(this, "ConnectionTypeWifi")),
        new DropdownSelectorItem<NetworkAdapterConnectionTypeEnumUi?>(NetworkAdapterConnectionTypeEnumUi.Virtual, LocalizationHelper.Localize(this, "ConnectionTypeVirtual")),
    };

    protected override async Task OnInitializedAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();

        if (IsGeneral)
        {
            // The customer list and the aggregates are requested at the same time and awaited
            // together, so reading Result afterwards does not block.
            var orgsTask = DashboardController.GetOrgsWithDexDevices(UserId);
            var aggTask = DashboardController.GetDexAggregates(new DexAggregatesRequest { OrgItemId = null, UserId = UserId });
            await Task.WhenAll(orgsTask, aggTask);
            _orgs = orgsTask.Result;
            _aggregates = aggTask.Result;
            // With no customer selected yet, the customer ranking is the ranking inside the
            // aggregates.
            _customerRanking = _aggregates?.Ranking ?? Array.Empty<DexRankingRowUi>();
        }
        else
        {
            // Not general means OrgItemId has a value, so the null-forgiving access holds here.
            _selectedOrgItemId = OrgItemId!.Value;
            _aggregates = await DashboardController.GetDexAggregates(new DexAggregatesRequest { OrgItemId = _selectedOrgItemId });
        }

        // Location filter options come from the aggregates; if the call returned null, the
        // previous options (empty at first) stay.
        if (_aggregates is not null) _locationOptions = _aggregates.LocationOptions;

        _isLoading = false;
        await base.OnInitializedAsync();
    }

    // --- Request builders ---

    private DexAggregatesRequest BuildAggregatesRequest() => new()
    {
        OrgItemId = _selectedOrgItemId > 0 ? _selectedOrgItemId : null,
        UserId = UserId,
        OsCaptionContainsAny = _osTypes.ToArray(),
        LocationNamesIn = _locations.ToArray(),
        ConnectionType = _connectionType,
        FilterBand = _bandFilter,
        FilterNoScore = _noScoreFilter,
        DexReasonsMask = _factorFilter ?? 0,
    };

    /// <summary>
    /// Carries the same filters as BuildAggregatesRequest; GetDevicesPagedCallback adds paging and
    /// ordering to it.
    /// </summary>
    private DexDevicesPagedRequest BuildTableRequest() => new()
    {
        OrgItemId = _selectedOrgItemId > 0 ? _selectedOrgItemId : null,
        UserId = UserId,
        OsCaptionContainsAny = _osTypes.ToArray(),
        LocationNamesIn = _locations.ToArray(),
        ConnectionType = _connectionType,
        FilterBand = _bandFilter,
        FilterNoScore = _noScoreFilter,
        DexReasonsMask = _factorFilter ?? 0,
    };

    /// <summary>
    /// Must run before the table reloads in each handler so the stats, location options and ranking
    /// match the filters the table uses.
    /// </summary>
    private async Task LoadAggregates()
    {
        _aggregates = await DashboardController.GetDexAggregates(BuildAggregatesRequest());
        if (_aggregates is not null) _locationOptions = _aggregates.LocationOptions;
        // The ranking only exists in the general view; in the customer view the aggregates' own
        // ranking is by location.
        if (IsGeneral) await LoadCustomerRanking();
    }

    private async Task LoadCustomerRanking()
    {
        // Reuses the aggregates just loaded, so it depends on LoadAggregates having set
        // _aggregates first.
        if (_selectedOrgItemId == 0)
        {
            // No customer scope: the customer ranking is exactly the aggregates' per-org ranking.
            _customerRanking = _aggregates?.Ranking ?? Array.Empty<DexRankingRowUi>();
            return;
        }

        // Drilled into a customer: the ranking still lists every customer under the same filters,
        // without the customer or location scope.
        var aggs = await DashboardController.GetDexAggregates(new DexAggregatesRequest
        {
            UserId = UserId,
            OsCaptionContainsAny = _osTypes.ToArray(),
            ConnectionType = _connectionType,
            FilterBand = _bandFilter,
            FilterNoScore = _noScoreFilter,
            DexReasonsMask = _factorFilter ?? 0,
        });
        _customerRanking = aggs?.Ranking ?? Array.Empty<DexRankingRowUi>();
    }

    /// <summary>
    /// Called by the table whenever it needs a page; each call rebuilds the filters from current
    /// state, so a reload picks up any filter changed since.
    /// </summary>
    private async Task<SimpleTablePagedData<DexDeviceUi>> GetDevicesPagedCallback(SimpleTablePagedFilter filter)
    {
        var req = BuildTableRequest();
        req.PageIndex = filter.PageIndex;
        req.PageSize = filter.PageSize;
        req.OrderBy = filter.OrderBy;

        var result = await DashboardController.GetDexDevicesPaged(req);
        _tableRecordsCount = result.Total;
        // The total is stored outside the table, so a re-render is requested for the title count
        // to show it.
        StateHasChanged();
        return new SimpleTablePagedData<DexDeviceUi> { Data = result.Data, Total = result.Total };
    }

    // --- Handlers ---

    private async Task OnOrgSelected(int orgItemId)
    {
        // Switching customer clears band, no-score, factor, OS and location filters, but the
        // connection type is kept.
        _selectedOrgItemId = orgItemId;
        _openFilter = null;
        _bandFilter = null;
        _noScoreFilter = false;
        _factorFilter = null;
        _osTypes.Clear();
        _locations.Clear();
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    /// <summary>
    /// In the general view ranking rows are customers, so a click drills into that customer;
    /// otherwise rows are location groups.
    /// </summary>
    private async Task OnRankingRowClick(DexRankingRowUi row)
    {
        if (IsGeneral)
        {
            await OnOrgSelected(row.OrgItemId);
            return;
        }

        // Breaking a customer down by location: clicking a location row scopes the table to it.
        if (row.GroupName is null) return;
        // Replaces the whole location selection with the clicked group instead of adding it to the
        // current choices.
        _locations = new HashSet<string> { row.GroupName };
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private async Task OnBandStatClick(DexBandUi band)
    {
        // Clicking the band that is already active turns it off; any other click switches to that
        // band.
        _bandFilter = _bandFilter == band ? null : band;
        _noScoreFilter = false;
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private async Task OnNoScoreStatClick()
    {
        // Toggles the no-score filter; turning it on or off also clears any band filter.
        _noScoreFilter = !_noScoreFilter;
        _bandFilter = null;
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private async Task OnFactorClick(DexReasonUi reason)
    {
        // Same toggle rule as bands: picking the active factor again clears it.
        _factorFilter = _factorFilter == reason ? null : reason;
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private async Task OnClearFactorFilter()
    {
        _factorFilter = null;
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private async Task OnConnectionTypeSelected(NetworkAdapterConnectionTypeEnumUi? value)
    {
        _connectionType = value;
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    private void ToggleFilter(string key) => _openFilter = _openFilter == key ? null : key;
    private void CloseDropdowns() => _openFilter = null;

    private async Task ToggleOption(HashSet<string> set, string value)
    {
        // Remove returns false when the value was absent, so one call both unchecks a present
        // option and checks a missing one.
        if (!set.Remove(value)) set.Add(value);
        await LoadAggregates();
        if (_table is not null) await _table.Reload(gotoFirstPage: true);
    }

    /// <summary>
    /// State is reset before the await so the drawer first renders in its loading state, with no
    /// stats left over from a previous device.
    /// </summary>
    private async Task OpenDrawer(DexDeviceUi device)
    {
        _selectedDevice = device;
        _openFilter = null;
        _deviceStats = null;
        _isDrawerLoading = true;
        _focusDrawerPending = true;
        try
        {
            // On failure a toast is shown and _deviceStats stays null, so the drawer shows its
            // no-data state rather than the previous device's stats.
            _deviceStats = await DevicesController.GetDeviceStats(device.DeviceId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Placed after the try/catch so loading ends whether or not the fetch succeeded.
        _isDrawerLoading = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_focusDrawerPending)
        {
            // Cleared before focusing so later renders do not pull focus back into the drawer.
            _focusDrawerPending = false;
            await _drawerRef.FocusAsync();
        }
    }

    /// <summary>
    /// The loading flag is left alone; OpenDrawer resets it the next time the drawer opens.
    /// </summary>
    private void CloseDrawer()
    {
        _selectedDevice = null;
        _deviceStats = null;
    }

    private void OnDrawerKeyDown(KeyboardEventArgs e)
    {
        // Only the Escape key closes the drawer; every other key is ignored.
        if (e.Key == "Escape") CloseDrawer();
    }

    // --- Factor helpers ---

    private static string FactorLabel(DexReasonUi reason)
        => LocalizationHelper.Localize<Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs.DeviceStats>(
            $"Component.{reason}");

    /// <summary>
    /// Uses the DeviceStats component's localization resources so the drawer shares its wording.
    /// </summary>
    private static string NoStatsMessage
        => LocalizationHelper.Localize<Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs.DeviceStats>("NoData");

    private static string GeneratedAtLabel
        => LocalizationHelper.Localize<Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs.DeviceStats>("GeneratedAt");

    /// <summary>Raw earned/max points for a single factor — max is zero when no maxima are given.</summary>
    private static (int affected, int max) FactorPoints(DexReasonUi reason, DexScoreComponentsUi c, DexScoreComponentsUi? m) => reason switch
    {
        DexReasonUi.Cpu => (c.Cpu, m?.Cpu ?? 0),
        DexReasonUi.Memory => (c.Memory, m?.Memory ?? 0),
        DexReasonUi.DiskCapacity => (c.DiskCapacity, m?.DiskCapacity ?? 0),
        DexReasonUi.DiskPerformance => (c.DiskPerformance, m?.DiskPerformance ?? 0),
        DexReasonUi.DexEvents => (c.DexEvents, m?.DexEvents ?? 0),
        DexReasonUi.Connectivity => (c.Connectivity, m?.Connectivity ?? 0),
        DexReasonUi.Gpu => (c.Gpu, m?.Gpu ?? 0),
        DexReasonUi.Hardware => (c.Hardware, m?.Hardware ?? 0),
        DexReasonUi.Wifi => (c.Wifi, m?.Wifi ?? 0),
        DexReasonUi.UpdateHealth => (c.UpdateHealth, m?.UpdateHealth ?? 0),
        _ => (0, 0),
    };

    /// <summary>Recomputes integer points for every factor with data so they add up to the overall score.
    /// Each factor's max is its weight share of 100; factors at full marks keep their whole max,
    /// and the others share what remains of the overall score by largest remainder.</summary>
    private static Dictionary<DexReasonUi, (int affected, int max)> RescaleFactorPoints(DexScoreResultUi score)
    {
        // Each factor maps to (points shown, max shown). Example: AvailableWeight 50, Cpu 20 of
        // 20, Memory 15 of 30, Overall 70: maxima become 40 and 60, Cpu is at full marks and keeps
        // 40, and Memory gets 70 - 40 = 30, giving Cpu (40,40) and Memory (30,60), which add up to
        // 70.
        var result = new Dictionary<DexReasonUi, (int, int)>();
        // Without components, maxima or a positive weight nothing is rescaled, which also keeps
        // the divisions below from using a zero weight.
        if (score.Components is null || score.ComponentsMax is null || score.AvailableWeight <= 0) return result;

        // Factors flagged in NoDataReasons are left out, so they never get an entry in the result.
        var all = FactorReasons.Where(r => !score.NoDataReasons.HasFlag(r)).ToArray();
        var raw = all.ToDictionary(r => r, r => FactorPoints(r, score.Components, score.ComponentsMax));
        // Maxima are scaled to shares of 100 and rounded so they add up to exactly 100.
        var maxByReason = LargestRemainderRound(
            all.ToDictionary(r => r, r => 100.0 * raw[r].max / score.AvailableWeight), 100);

        // Full marks need a positive max, so a factor with zero max is never counted as
        // contributing.
        var contributing = all.Where(r => raw[r].max > 0 && raw[r].affected >= raw[r].max).ToArray();
        var contributingMax = contributing.Sum(r => maxByReason[r]);
        var targets = LargestRemainderRound(
            all.Except(contributing).ToDictionary(r => r, r => 100.0 * raw[r].affected / score.AvailableWeight),
            Math.Max(0, score.Overall - contributingMax));

        foreach (var reason in all)
        {
            // Non-contributing factors are all keys of targets, so the lookup finds them;
            // full-mark factors show their rounded max as earned points.
            var affected = contributing.Contains(reason) ? maxByReason[reason] : targets.GetValueOrDefault(reason);
            result[reason] = (affected, maxByReason[reason]);
        }

        return result;
    }

    /// <summary>Hamilton's apportionment: floors each value, then hands the leftover units to the largest remainders.</summary>
    private static Dictionary<DexReasonUi, int> LargestRemainderRound(Dictionary<DexReasonUi, double> values, int target)
    {
        // Example: 33.4, 33.3 and 33.3 with target 100 floor to 33 each (sum 99); the one leftover
        // unit goes to the largest fraction, 0.4, giving 34, 33, 33.
        var floors = values.ToDictionary(kv => kv.Key, kv => (int)Math.Floor(kv.Value));
        var remainder = target - floors.Values.Sum();
        // When the floors already reach or exceed the target, Take gets zero and the floors are
        // returned unchanged, with no units taken away.
        foreach (var key in values.Keys.OrderByDescending(k => values[k] - floors[k]).Take(Math.Max(0, remainder)))
            floors[key]++;
        return floors;
    }

    /// <summary>
    /// Links to the device details page under the device's own package and customer, passing its
    /// Guid and device id as query parameters.
    /// </summary>
    private string BuildDeviceDetailsUrl(DexDeviceUi d) => UrlInfo.BuildUrl(
        Control.SpaceExchangeServer_DeviceDetails, packageId: d.PackageId, orgItemId: d.OrgItemId,
        queryParams: new QueryParams
        {
            { QueryParam.SpaceExchangeServer_All_AccountId, d.Guid.ToString() },
            { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, d.DeviceId.ToString() },
        });

    // --- UI helpers ---

    private static string ScoreBandClass(DexBandUi band) => band switch
    {
        DexBandUi.Healthy => "dex-score-badge--healthy",
        DexBandUi.Caution => "dex-score-badge--caution",
        DexBandUi.Degraded => "dex-score-badge--degraded",
        _ => "dex-score-badge--critical"
    };

    /// <summary>
    /// Expects six hex digits after an optional '#'; alpha is formatted with two decimals in the
    /// invariant culture so CSS always gets a '.' separator. Example: ("#FF8000", 0.5) gives
    /// "rgba(255,128,0,0.50)".
    /// </summary>
    private static string HexA(string hex, double alpha)
    {
        hex = hex.TrimStart('#');
        // Characters 0–1, 2–3 and 4–5 are read in base 16 as red, green and blue, each 0–255; a
        // shorter string makes these substring calls throw.
        var r = Convert.ToInt32(hex[..2], 16);
        var g = Convert.ToInt32(hex.Substring(2, 2), 16);
        var b = Convert.ToInt32(hex.Substring(4, 2), 16);
        return $"rgba({r},{g},{b},{alpha.ToString("F2", CultureInfo.InvariantCulture)})";
    }
}
