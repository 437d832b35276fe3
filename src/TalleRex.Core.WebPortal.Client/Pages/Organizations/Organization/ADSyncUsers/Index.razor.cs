/*
 * Blazor page that lists an organization's AD-sync-enabled devices and keeps track of which one is
 * selected. On initialization it fetches devices through the injected controller, using a filter
 * built from the orgItemId query value. It keeps only devices with AdSyncEnabled, selects the
 * first, and builds both the dropdown items and the nav tabs from that one list. The selection
 * handlers update the selected id, record it as visited and switch the tabs' IsActive flags. A
 * device is counted as ready only after it has been visited, so a ready report must come after
 * that device has been selected.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

[Authorize]
[Route("/organizations/organization/adsync-users")]
[Layout(typeof(Client.Shared.MainLayout))]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Ids of devices the user has selected at least once, including the initial one; entries are
    /// only added, never removed.
    /// </summary>
    private readonly HashSet<int> _visitedDeviceIds = new();
    /// <summary>
    /// Subset of visited ids whose table has reported ready; ready reports for unvisited devices
    /// are dropped.
    /// </summary>
    private readonly HashSet<int> _readyDeviceIds = new();
    /// <summary>
    /// Null until OnInitializedAsync has assigned it.
    /// </summary>
    private IList<DeviceRow> _devices;
    /// <summary>
    /// Zero means no device is selected, which happens when no device has AD sync enabled.
    /// </summary>
    private int _selectedDeviceId;
    private DeviceNavTabItem[] _deviceNavTabs = Array.Empty<DeviceNavTabItem>();
    private DropdownSelectorItem<int>[] _deviceTabItems = Array.Empty<DropdownSelectorItem<int>>();

    [Inject]
    private IDevicesController DevicesController { get; set; }

    /// <summary>
    /// Bound from the orgItemId query string value; it stays 0 when the value is absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Each read builds a new filter from the current OrgItemId, so a changed query value is
    /// reflected on the next fetch.
    /// </summary>
    private DeviceTablePagedFilter Filter => new()
    {
        OrgItemId = OrgItemId,
        WithInfo = true,
        FilterStatus = DeviceFilterStatusUi.All
    };

    protected override async Task OnInitializedAsync()
    {
        var pagedData = await DevicesController.GetDevicesPaged(Filter);
        // The AdSyncEnabled filter is applied here to the returned Data, not in the request, so
        // only devices the call returned can appear.
        _devices = pagedData.Data.Where(x => x.AdSyncEnabled).ToList();
        // An empty list yields 0, and then nothing is marked visited.
        _selectedDeviceId = _devices.FirstOrDefault()?.Id ?? 0;
        if (_selectedDeviceId != 0)
        {
            _visitedDeviceIds.Add(_selectedDeviceId);
        }
        _deviceTabItems = _devices
            .Select(device => new DropdownSelectorItem<int>(device.Id, device.Name ?? string.Empty))
            .ToArray();
        // IsActive reflects only the initial selection here; SelectDevice rewrites it on every
        // later change.
        _deviceNavTabs = _devices
            .Select(device => new DeviceNavTabItem
                              {
                                  Device = device,
                                  Text = device.Name,
                                  Url = "#",
                                  IsActive = device.Id == _selectedDeviceId
                              })
            .ToArray();
        await base.OnInitializedAsync();
    }

    private Task SelectDevice(int deviceId)
    {
        // Choosing the already selected device returns early and leaves the tab flags untouched.
        if (_selectedDeviceId == deviceId)
        {
            return Task.CompletedTask;
        }
        _selectedDeviceId = deviceId;
        _visitedDeviceIds.Add(deviceId);
        // Leaves exactly one tab active when the id matches a device; an unknown id leaves every
        // tab inactive but is still recorded as visited.
        foreach (var tab in _deviceNavTabs)
        {
            tab.IsActive = tab.Device.Id == deviceId;
        }
        return Task.CompletedTask;
    }

    private Task SelectDeviceTab(NavTabItem tab)
    {
        // The cast throws InvalidCastException if a tab other than DeviceNavTabItem is passed.
        return SelectDevice(((DeviceNavTabItem)tab).Device.Id);
    }

    private Task OnDeviceTableReady(int deviceId)
    {
        // Readiness is recorded only for devices already selected, so a table that reports ready
        // before its device is selected is not counted.
        if (_visitedDeviceIds.Contains(deviceId))
        {
            _readyDeviceIds.Add(deviceId);
        }
        return Task.CompletedTask;
    }

    private IconWithPopoverModel GetDeviceConnectStatusIcon(DeviceRow device)
    {
        // Connected, Battery and Disconnected each map to a localized label, a popover that
        // formats LastHeartbeat into a localized template with the invariant culture, and a
        // Success, Warning or Danger color. Connected uses the LastCheckIn template, the other two
        // use LastSeen, and any other status gives an empty model.
        var iconModel = device.ConnectStatus switch
        {
            DeviceConnectStatusUi.Connected => IconWithPopoverHelper.GetStatusIconWithMessage(
                                                                                              LocalizationHelper.Localize(DeviceConnectStatusUi.Connected),
                                                                                              IconWithPopoverHelper.GetPopoverMessageModel(
                                                                                                  string.Format(
                                                                                                                CultureInfo.InvariantCulture,
                                                                                                                LocalizationHelper.Localize(this, "LastCheckIn"),
                                                                                                                device.LastHeartbeat)),
                                                                                              ColorStyle.Success),
            DeviceConnectStatusUi.Battery => IconWithPopoverHelper.GetStatusIconWithMessage(
                                                                                            LocalizationHelper.Localize(DeviceConnectStatusUi.Battery),
                                                                                            IconWithPopoverHelper.GetPopoverMessageModel(
                                                                                                string.Format(
                                                                                                              CultureInfo.InvariantCulture,
                                                                                                              LocalizationHelper.Localize(this, "LastSeen"),
                                                                                                              device.LastHeartbeat)),
                                                                                            ColorStyle.Warning),
            DeviceConnectStatusUi.Disconnected => IconWithPopoverHelper.GetStatusIconWithMessage(
                                                                                                 LocalizationHelper.Localize(DeviceConnectStatusUi.Disconnected),
                                                                                                 IconWithPopoverHelper.GetPopoverMessageModel(
                                                                                                     string.Format(
                                                                                                                   CultureInfo.InvariantCulture,
                                                                                                                   LocalizationHelper.Localize(this, "LastSeen"),
                                                                                                                   device.LastHeartbeat)),
                                                                                                 ColorStyle.Danger),
            _ => new IconWithPopoverModel()
        };

        return iconModel;
    }
}
