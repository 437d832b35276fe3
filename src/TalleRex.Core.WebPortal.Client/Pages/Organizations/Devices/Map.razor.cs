/*
 * Shows the organization's devices on a map, filtered by org item, device status, online-only and
 * location. Initialization loads the location dropdown first. It then checks that a map token is
 * available, and only then fetches device locations. Those locations are grouped by coordinate
 * into points that carry per-status counts and the items behind them. Status and online-only
 * changes rebuild the dropdown, while SetFilter refetches the points and pushes them into the map
 * component. A click on a point passes JSON items back, which either navigate directly or open the
 * modal.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/devices/map")]
    public partial class Map
    {
        private LocationPoint[] _locationPoints;
        private bool _mapAvailable;
        private DropdownSelectorItem<int>[] _locations;
        private DeviceFilterStatusUi? _selectedDeviceStatus = DeviceFilterStatusUi.All;
        private bool _isOnlineOnlyChecked;
        /// <summary>
        /// Zero selects every location and matches the id of the "AllLocations" entry placed first
        /// in the dropdown.
        /// </summary>
        private int _selectedLocation = 0;
        private GeoLocationViewer _map;
        private bool _isLoading;
        private DevicesOnMapModalDialog _modal;
        private LocationPointItem[]? _links;
        private string _pageErrorMessage;
        [Inject]
        public IDevicesController DevicesController { get; set; }
        [Inject]
        public IMapTokenProvider MapTokenProvider { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public IJSRuntime Js { get; set; }
        [Inject]
        public IOrganizationSharedController OrganizationSharedController { get; set; }
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        /// <summary>
        /// Builds a new filter on every access, so each call captures the current field values; a
        /// null status falls back to the enum's default value.
        /// </summary>
        private DeviceTablePagedFilter Filter => new()
        {
            OrgItemId = OrgItemId,
            FilterStatus = _selectedDeviceStatus.GetValueOrDefault(),
            PropertyFilter = new DevicePropertyFilterModelUi(),
            IsOnlineOnly = _isOnlineOnlyChecked,
            OrganizationLocationId = _selectedLocation,
            WithInfo = true,
        };

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;
                await base.OnInitializedAsync();
                // Runs before the token check, so the location dropdown is filled even when the
                // map itself cannot be shown.
                await BindLocationsList();
                var token = await MapTokenProvider.GetTokenAsync();
                _mapAvailable = token.IsAvailable;
                // Returning here leaves _locationPoints null and shows the API-key message
                // instead.
                if (!_mapAvailable)
                {
                    _pageErrorMessage = LocalizationHelper.LocalizeFormat<Map>(this, "MapApiKeyNotConfigured", token.Error);
                    _isLoading = false;
                    return;
                }
                _locationPoints = await GetDevicesOnMap();
            }
            catch (Exception e)
            {
                // ??= keeps any message that was already set and only supplies the generic load
                // failure otherwise.
                _pageErrorMessage ??= LocalizationHelper.Localize<Map>(this, "DeviceMapLoadFailed");
                await ErrorHelper.ToastError(Js, e);
            }

            // Reached on both the success and the exception path, so the loading state is always
            // cleared.
            _isLoading = false;
        }

        private async Task<LocationPoint[]> GetDevicesOnMap()
        {
            try
            {
                if (_mapAvailable)
                {
                    // Devices whose first two GeoLocation values are identical collapse into one
                    // point. For example, three devices at one coordinate, two "Online" and one
                    // "Offline", give Online=2, Offline=1 and Status "Online". Items flattens
                    // every device's items, and each item takes its owning device's status.
                    return (await DevicesController.GetDevicesLocations(Filter, false)).GroupBy(x => new
                    {
                        Latitude = x.GeoLocation[0],
                        Longitude = x.GeoLocation[1]
                    })
                        .Select(x => new LocationPoint
                        {
                            Location = [x.Key.Latitude, x.Key.Longitude],
                            Status = GetGroupStatus(x),
                            Offline = x.Count(y => !string.IsNullOrEmpty(y.Status) && y.Status.Equals("Offline")),
                            Online = x.Count(y => !string.IsNullOrEmpty(y.Status) && y.Status.Equals("Online")),
                            Orphaned = x.Count(y => !string.IsNullOrEmpty(y.Status) && y.Status.Equals("Orphaned")),
                            Items = x.SelectMany(y => y.Items.Select(z => new LocationPointItem
                                {
                                    Title = z.Title,
                                    Url = z.Url,
                                    TemplateType = z.TemplateType,
                                    AgentVersion = z.AgentVersion,
                                    Status = y.Status,
                                    LastHeartbeat = z.LastHeartbeat
                                }))
                                .ToArray()
                        })
                        .ToArray();
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }

            // Returned when the map is unavailable and also after an error has been toasted, so
            // callers never receive null.
            return [];
        }

        /// <summary>
        /// Picks the most common status in the group. MaxBy keeps the first group reaching the
        /// highest count, so ties go to the status seen first. A null status key, or empty input
        /// where MaxBy yields null, produces an empty string.
        /// </summary>
        private string GetGroupStatus(IEnumerable<Location> locations)
        {
            var groupDictionary = locations
                .GroupBy(x => x.Status);

            var groupWithMostElements =
                groupDictionary.MaxBy(group => group.Count());

            return groupWithMostElements?.Key ?? string.Empty;
        }
        
        private void MapOnClick(string obj)
        {
            _links = JsonConvert.DeserializeObject<LocationPointItem[]>(obj);
            // Matches only an array of exactly one item; a single item without a Url does nothing.
            if (_links is [var link])
            {
                if (link.Url != null)
                {
                    NavigationManager.NavigateTo(link.Url);
                }
            }
            else
            {
                // Zero or several items open the dialog, and a null deserialization result is
                // passed on as an empty array.
                _modal?.OpenDialog(_links ?? []);
            }
        }

        private async Task SetFilter()
        {
            // The map reference is null until the component renders, and it stays null when the
            // map is unavailable.
            if (_map != null)
            {
                var mapLocations = await GetDevicesOnMap();
                _map.UpdateItems(mapLocations);
            }
        }

        private async Task OnSelectedDeviceStatusChanged(DeviceFilterStatusUi? status)
        {
            _selectedDeviceStatus = status;
            // Only the dropdown is rebuilt here; map points change only when SetFilter runs.
            await BindLocationsList();
        }

        private async Task OnIsOnlineCheckedChanged(bool val)
        {
            _isOnlineOnlyChecked = val;
            await BindLocationsList();
        }

        private async Task BindLocationsList()
        {
            try
            {
                // Clearing the list and rendering before the await leaves the dropdown empty while
                // loading; on failure it stays null.
                _locations = null;
                StateHasChanged();
                var list = await DevicesController.GetDevicesOrgLocations(Filter);

                // The "AllLocations" entry with id 0 stays first, and the fetched locations follow
                // sorted by label.
                _locations = new[]
                    {
                        new DropdownSelectorItem<int>(0, LocalizationHelper.Localize<Map>(this, "AllLocations"), false)
                    }
                    .Union(list.Select(x => new DropdownSelectorItem<int>(x.Id, x.LocationName))
                        .OrderBy(x => x.Label))
                    .ToArray();
                StateHasChanged();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }
}
