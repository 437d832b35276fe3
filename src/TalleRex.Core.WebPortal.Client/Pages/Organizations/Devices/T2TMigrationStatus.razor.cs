/*
 * Shows a page that fetches an organization item's migration devices once and turns them into a
 * collapsible summary table. For each migration status there is a total row, then a total row per
 * description, then device rows and device history rows, with a grand total at the end. Three sets
 * hold which statuses, descriptions and device histories are expanded. Each toggle changes one set
 * and reloads the table. LoadData then rebuilds all rows from the cached devices, applies the
 * online-only filter and returns only the rows whose parent rows are all expanded.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;

[Authorize]
[Route("/organizations/devices/t2t-migration-status")]
[Layout(typeof(MainLayout))]
public partial class T2TMigrationStatus : ComponentBase
{
    /// <summary>
    /// Each toggle calls Reload on this after changing its state. The null-forgiving operator means
    /// it must be assigned before any toggle or filter change runs.
    /// </summary>
    private SimpleTable<T2TMigrationStatusSummaryUi>? _table;
    /// <summary>
    /// Keyed by the localized status text, the same string stored in each row's MigrationStatus.
    /// </summary>
    private readonly HashSet<string> _expandedStatuses = new HashSet<string>();
    /// <summary>
    /// Keyed by BuildDescriptionKey, so the same description under two statuses expands
    /// independently.
    /// </summary>
    private readonly HashSet<string> _expandedDescriptions = new HashSet<string>();
    /// <summary>
    /// Keyed by device Id. A device listed under several descriptions shares one entry, so toggling
    /// its history shows or hides all of its history rows.
    /// </summary>
    private readonly HashSet<int> _expandedDeviceHistories = new HashSet<int>();

    private AuthUser? _currentUser;
    private string? _screenConnectUrl;

    [Inject] public IDevicesController DevicesController { get; set; } = null!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Null means not fetched yet. Once it is set, LoadData reuses it and never fetches again.
    /// </summary>
    private T2TMigrationDeviceLinkUi[]? _rawDevices;
    private T2TMigrationStatusSummaryUi[]? _allRows;
    /// <summary>
    /// Applied in BuildRows over the cached devices, so switching it needs no new fetch.
    /// </summary>
    private bool _isOnlineOnly;

    protected override async Task OnInitializedAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Rows are rebuilt on every call so the online-only filter takes effect, and only the visible
    /// subset is returned to the table.
    /// </summary>
    private async Task<T2TMigrationStatusSummaryUi[]> LoadData()
    {
        if (_rawDevices is null)
            await FetchData();

        BuildRows();

        return GetVisibleRows();
    }

    private async Task FetchData()
    {
        // Requests all filter statuses with an empty property filter. OrgItemId comes from the
        // query string and is 0 when it is absent.
        var filter = new DeviceTablePagedFilter
        {
            OrgItemId = OrgItemId,
            WithInfo = true,
            FilterStatus = DeviceFilterStatusUi.All,
            PropertyFilter = new DevicePropertyFilterModelUi()
        };

        _rawDevices = await DevicesController.GetT2TMigrationDevices(filter);
    }

    private void BuildRows()
    {
        // A null cache counts as empty, which still yields a grand total row with a count of 0.
        var devices = _rawDevices ?? [];

        var result = new List<T2TMigrationStatusSummaryUi>();
        var totalDeviceIds = new HashSet<int>();

        if (_isOnlineOnly)
        {
            devices = devices.Where(d => d.ConnectStatus == DeviceConnectStatusUi.Online).ToArray();
        }

        // Each device becomes one item per semicolon-separated description chunk. For example, "A;
        // B;;" gives "A" and "B", so two items. A null or blank description gives a single
        // empty-string chunk, so the device still appears.
        var deviceStatuses = devices
            .SelectMany(d =>
            {
                var descriptions = (d.AzureAdMigrationStatusDescription ?? string.Empty)
                    .Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

                if (descriptions.Length == 0)
                    descriptions = [string.Empty];

                return descriptions.Select(chunk =>
                    new LevelItem<AzureAdMigrationStatusUi, string, T2TMigrationDeviceLinkUi>(
                        d.AzureAdMigrationStatus, chunk, d));
            })
            .ToList();

        // Groups are ordered by the enum's underlying value, and only then localized for display.
        foreach (var byStatus in deviceStatuses.GroupBy(x => x.Status).OrderBy(x => x.Key))
        {
            var status = LocalizationHelper.Localize(byStatus.Key);

            // Distinct is needed because a device with several chunks appears several times in the
            // group. A device with "A;B" counts once in its status total.
            var statusTotalIds = byStatus.Select(x => x.Device.Id).Distinct().ToHashSet();
            // Collects ids across statuses so the grand total counts each device once.
            totalDeviceIds.UnionWith(statusTotalIds);

            result.Add(new T2TMigrationStatusSummaryUi
            {
                RowType = T2TMigrationRowType.StatusTotal,
                MigrationStatus = status,
                CountDevices = statusTotalIds.Count
            });

            foreach (var byDescription in byStatus.GroupBy(x => x.Chunk).OrderBy(x => x.Key))
            {
                var description = byDescription.Key;

                // This count is the number of items, with no de-duplication. A description such as
                // "A;A" counts the device twice here but once in the status total.
                result.Add(new T2TMigrationStatusSummaryUi
                {
                    RowType = T2TMigrationRowType.DescriptionTotal,
                    MigrationStatus = status,
                    MigrationDescription = description,
                    CountDevices = byDescription.Count()
                });

                // Each device row is followed directly by its history row, so the history sits
                // immediately below the device.
                foreach (var item in byDescription)
                {
                    result.Add(new T2TMigrationStatusSummaryUi
                    {
                        RowType = T2TMigrationRowType.DeviceRow,
                        MigrationStatus = status,
                        MigrationDescription = description,
                        Device = item.Device
                    });

                    result.Add(new T2TMigrationStatusSummaryUi
                    {
                        RowType = T2TMigrationRowType.DeviceHistory,
                        MigrationStatus = status,
                        MigrationDescription = description,
                        Device = item.Device
                    });
                }
            }
        }

        // Always appended last, even when there are no devices.
        result.Add(new T2TMigrationStatusSummaryUi
        {
            RowType = T2TMigrationRowType.GrandTotal,
            CountDevices = totalDeviceIds.Count
        });

        _allRows = result.ToArray();
    }

    private T2TMigrationStatusSummaryUi[] GetVisibleRows()
    {
        return (_allRows ?? []).Where(IsRowVisible).ToArray();
    }

    /// <summary>
    /// A row is visible only when every level above it is expanded. Collapsing a status hides its
    /// children but leaves their keys in the sets, so expanding it again restores the previous
    /// state. Row types not listed here are visible.
    /// </summary>
    private bool IsRowVisible(T2TMigrationStatusSummaryUi row)
    {
        return row.RowType switch
        {
            T2TMigrationRowType.StatusTotal => true,
            T2TMigrationRowType.GrandTotal => true,
            T2TMigrationRowType.DescriptionTotal => _expandedStatuses.Contains(row.MigrationStatus),
            T2TMigrationRowType.DeviceRow => _expandedStatuses.Contains(row.MigrationStatus) &&
                                          _expandedDescriptions.Contains(BuildDescriptionKey(row.MigrationStatus,
                                              row.MigrationDescription)),
            T2TMigrationRowType.DeviceHistory => row.Device is not null &&
                                           _expandedStatuses.Contains(row.MigrationStatus) &&
                                           _expandedDescriptions.Contains(
                                               BuildDescriptionKey(row.MigrationStatus, row.MigrationDescription)) &&
                                           _expandedDeviceHistories.Contains(row.Device.Id),
            _ => true
        };
    }

    private async Task ToggleStatus(string migrationStatus)
    {
        // Remove returns false when the key is absent, so this single branch flips the state
        // either way.
        if (!_expandedStatuses.Remove(migrationStatus))
            _expandedStatuses.Add(migrationStatus);

        await _table!.Reload();
    }

    private async Task ToggleDescription(string migrationStatus, string migrationDescription)
    {
        var key = BuildDescriptionKey(migrationStatus, migrationDescription);

        if (!_expandedDescriptions.Remove(key))
            _expandedDescriptions.Add(key);

        await _table!.Reload();
    }

    /// <summary>
    /// Only the filter changes here. The expansion sets are kept, so expanded groups stay open
    /// after the rows are rebuilt.
    /// </summary>
    private async Task OnlineOnlyChanged(bool value)
    {
        _isOnlineOnly = value;

        await _table!.Reload();
    }
    
    private async Task ToggleDeviceHistory(int deviceId)
    {
        if (!_expandedDeviceHistories.Remove(deviceId))
            _expandedDeviceHistories.Add(deviceId);

        await _table!.Reload();
    }

    private bool IsStatusExpanded(string migrationStatus)
    {
        return _expandedStatuses.Contains(migrationStatus);
    }

    private bool IsDescriptionExpanded(string migrationStatus, string migrationDescription)
    {
        return _expandedDescriptions.Contains(BuildDescriptionKey(migrationStatus, migrationDescription));
    }

    private bool IsDeviceHistoryExpanded(int deviceId)
    {
        return _expandedDeviceHistories.Contains(deviceId);
    }

    /// <summary>
    /// For example, status "Failed" with description "X" gives "Failed|||X". An empty description
    /// gives "Failed|||".
    /// </summary>
    private static string BuildDescriptionKey(string status, string description)
    {
        return $"{status}|||{description}";
    }
    
    /// <summary>
    /// Online uses the last check-in text and success color. OutdatedPassword uses danger color and
    /// Offline uses warning color, both with the last-seen text and true as the second message
    /// argument. Any other status throws.
    /// </summary>
    private IconWithPopoverModel GetDeviceConnectStatusIcon(T2TMigrationDeviceLinkUi device)
    {
        return device.ConnectStatus switch
        {
            DeviceConnectStatusUi.Online => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Online),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(LocalizationHelper.Localize(this, "LastCheckIn"), device.LastHeartbeat), false),
                ColorStyle.Success),
            DeviceConnectStatusUi.OutdatedPassword => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.OutdatedPassword),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true),
                ColorStyle.Danger),
            DeviceConnectStatusUi.Offline => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Offline),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(LocalizationHelper.Localize(this, "LastSeen"), device.LastHeartbeat), true),
                ColorStyle.Warning),
            _ => throw new ArgumentOutOfRangeException()
        };
    }
    
    /// <summary>
    /// Uses the device's own PackageId and ItemId rather than the page parameters. It passes the
    /// device Guid as the account id and its Id as the device id.
    /// </summary>
    private string BuildDeviceDetailsUrl(T2TMigrationDeviceLinkUi device)
    {
        return UrlInfo.BuildUrl(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_DeviceDetails,
            packageId: device.PackageId, orgItemId: device.ItemId, queryParams: new QueryParams
            {
                {
                    QueryParam.SpaceExchangeServer_All_AccountId, device.Guid.ToString()
                },
                {
                    QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, device.Id.ToString()
                }
            });
    }
}
