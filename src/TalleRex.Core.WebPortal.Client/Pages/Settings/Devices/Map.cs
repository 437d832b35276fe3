/*
 * Renders a device map page with filters for device status, organization, online-only devices and
 * location, and a Filter button that reloads the map markers. On initialization it checks map
 * access, fills the organization and location selectors, and loads the first set of points. Every
 * query is built from the `Filter` property, so the selector fields are the shared state behind
 * each request. Changing status, organization or online-only rebuilds the location list; only the
 * Filter button refreshes the markers. Clicking a marker either navigates to a single device or
 * opens a dialog listing several devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/devices-map/index")]
    public class Map : ComponentBase
    {
        /// <summary>
        /// Set by CheckMapAccess; GetDevicesOnMap and the map part of the render both depend on it.
        /// </summary>
        private bool _mapAvailable;
        private LocationPoint[] _locationPoints;
        private MessageBox _messageBox;
        private Select2Item[] _organizations;
        private Select2ItemBase[] _locations;
        /// <summary>
        /// Zero means "all hosted organizations", which matches the first entry
        /// BindOrganizationsList puts in the selector.
        /// </summary>
        private int _selectedOrganization;
        private bool _isOnlineOnlyChecked;
        /// <summary>
        /// Zero means "all locations"; OnSelectedOrganizationChanged resets it to zero.
        /// </summary>
        private int _selectedLocation;

        private DevicesOnMapModalDialog _modal;
        private LocationPointItem[] _links;
        private GeoLocationViewer _map;
        /// <summary>
        /// Keeps the map from rendering until the initial points are loaded, so the viewer does not
        /// start with a null point set.
        /// </summary>
        private bool _isLoading;

        [Inject]
        public IJSRuntime Js { get; set; }

        [Inject]
        public IDevicesController DevicesController { get; set; }

        [Inject]
        public IMapTokenProvider MapTokenProvider { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IOrganizationSharedController OrganizationSharedController { get; set; }

        /// <summary>
        /// Builds a new filter object on each read, so every request sees the current selector
        /// values. A null device status falls back to the enum default.
        /// </summary>
        private DeviceTablePagedFilter Filter => new()
        {
            OrgItemId = _selectedOrganization,
            FilterStatus = _selectedDeviceStatus ?? default(DeviceFilterStatusUi),
            PropertyFilter = new DevicePropertyFilterModelUi(),
            IsOnlineOnly = _isOnlineOnlyChecked,
            OrganizationLocationId = _selectedLocation,
            WithInfo = true
        };

        /// <summary>
        /// The order matters: CheckMapAccess must set _mapAvailable before GetDevicesOnMap runs,
        /// because that method returns no points when the map is unavailable.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;
                await base.OnInitializedAsync();
                await CheckMapAccess();
                await BindOrganizationsList();
                await BindLocationsList();
                _locationPoints = await GetDevicesOnMap();
            }
            catch (Exception e)
            {
                // Each bind step also catches its own errors, so this handler mainly covers
                // failures in the base call and in the assignment steps.
                await Js.ToastError(e);
            }
            // Reset outside the try block, so the page leaves the loading state even after a
            // failure.
            _isLoading = false;
        }

        private async Task CheckMapAccess()
        {
            try
            {
                var accessToken = await MapTokenProvider.GetTokenAsync();
                _mapAvailable = accessToken.IsAvailable;
                if (!_mapAvailable)
                {
                    // The null-conditional call skips the warning when the MessageBox reference
                    // has not yet been captured by a render.
                    _messageBox?.ShowMessage(MessageBoxType.Error, LocalizationHelper.LocalizeFormat(this, "ApiKeyWarning",
                        accessToken.Error));
                }
            }
            catch (Exception e)
            {
                await Js.ToastError(e);
            }
        }


        private async Task BindOrganizationsList()
        {
            try
            {
                var orgList = await OrganizationSharedController.GetOrganizationsDevices();
                // Puts the "all hosted organizations" entry with value 0 first, followed by the
                // organizations sorted by display text.
                _organizations = new[] { new Select2Item(default(int).ToString(), LocalizationHelper.Localize(this, "AllHostedOrgs")) }
                                 .Union(orgList.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))
                                                .OrderBy(x => x.Text))
                                 .ToArray();
            }
            catch (Exception e)
            {
                await Js.ToastError(e);
            }
        }


        private async Task BindLocationsList()
        {
            try
            {
                // Clearing the list and re-rendering empties the location selector while the new
                // list loads.
                _locations = null;
                StateHasChanged();
                // The request uses the current filter, including the selected location. Changing
                // the organization resets the location to zero first, so the lookup is not
                // narrowed to a location from the previous organization.
                var locationList = await DevicesController.GetDevicesOrgLocations(Filter);
                // With one organization selected, the list is flat. With all organizations,
                // locations are grouped under their ItemName, with groups and their items each
                // sorted by text.
                if (_selectedOrganization > default(int))
                {
                    _locations = new[] { new Select2Item("0", LocalizationHelper.Localize(this, "AllLocations")) }
                                 .Union(locationList.Select(x => new Select2Item(x.Id.ToString(), x.LocationName))
                                                    .OrderBy(x => x.Text))
                                 .ToArray();
                }
                else
                {
                    _locations = new Select2ItemBase[] { new Select2Item("0", LocalizationHelper.Localize(this, "AllLocations")) }
                                 .Union(locationList.GroupBy(x => x.ItemName)
                                                    .Select(org => new Select2Group(org.Key.ToString(),
                                                        org.Select(x => new Select2Item(x.Id.ToString(), x.LocationName))
                                                           .OrderBy(x => x.Text)
                                                           .ToArray()))
                                                    .OrderBy(x => x.Text))
                                 .ToArray();
                }
                StateHasChanged();
            }
            catch (Exception e)
            {
                await Js.ToastError(e);
            }
        }

        private async Task<LocationPoint[]> GetDevicesOnMap()
        {
            try
            {
                // When the map is unavailable, no request is made and the method falls through to
                // the empty result.
                if (_mapAvailable)
                {
                    // Devices that share the same coordinates are merged into one marker. The
                    // tuple treats GeoLocation[0] as latitude and GeoLocation[1] as longitude, so
                    // each source entry must have at least two coordinates. Each marker counts its
                    // Offline, Online and Orphaned entries and flattens the nested items. Each
                    // item takes its Status from the entry it belongs to.
                    var locationList = (await DevicesController.GetDevicesLocations(Filter, true))
                        .GroupBy(x => (Latitude: x.GeoLocation[0], Longitude: x.GeoLocation[1]))
                        .Select(x => new LocationPoint
                        {
                            Location = new[] { x.Key.Latitude, x.Key.Longitude },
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
                            })).ToArray()
                        })
                        .ToArray();
                    return locationList;
                }
            }
            catch (Exception e)
            {
                await Js.ToastError(e);
            }
            // Returned both when the map is unavailable and after an error, so callers always get
            // an array rather than null.
            return Array.Empty<LocationPoint>();
        }

        /// <summary>
        /// Returns the most common status in the group. For Online, Online, Offline the result is
        /// "Online". On a tie, MaxBy keeps the first group that reached the highest count. An empty
        /// input gives null from MaxBy, which becomes an empty string.
        /// </summary>
        private string GetGroupStatus(IEnumerable<Location> locations)
        {
            return locations.GroupBy(x => x.Status).MaxBy(x => x.Count())?.Key ?? string.Empty;
        }

        /// <summary>
        /// Sends fresh points to the rendered viewer through UpdateItems instead of re-rendering
        /// it. When the viewer is not shown, _map is null and the call is skipped.
        /// </summary>
        private async Task SetFilter()
        {
            _map?.UpdateItems(await GetDevicesOnMap());
        }

        /// <summary>
        /// The viewer passes the clicked marker's items as a JSON array. Exactly one item with a
        /// URL navigates straight to that URL. Zero items, several items, or a null result open the
        /// dialog instead; null is replaced by an empty array.
        /// </summary>
        private void MapOnClick(string obj)
        {
            _links = JsonConvert.DeserializeObject<LocationPointItem[]>(obj);
            if (_links is { Length: 1 })
            {
                var url = _links[0].Url;
                if (url is not null)
                {
                    NavigationManager.NavigateTo(url);
                }
            }
            else
            {
                _modal?.OpenDialog(_links ?? Array.Empty<LocationPointItem>());
            }
        }

        /// <summary>
        /// Starts at the enum default, the same value Filter uses when this field is null.
        /// </summary>
        private DeviceFilterStatusUi? _selectedDeviceStatus = default(DeviceFilterStatusUi);
        /// <summary>
        /// Like the organization and online-only handlers, this rebuilds only the location list;
        /// map markers change only when the Filter button is pressed.
        /// </summary>
        private async Task OnSelectedDeviceStatusChanged(DeviceFilterStatusUi? status)
        {
            _selectedDeviceStatus = status;
            await BindLocationsList();
        }

        /// <summary>
        /// The previous location selection is cleared because it may not belong to the new
        /// organization.
        /// </summary>
        private async Task OnSelectedOrganizationChanged(int orgId)
        {
            _selectedOrganization = orgId;
            _selectedLocation = default(int);
            await BindLocationsList();
        }

        private async Task OnIsOnlineCheckedChanged(bool val)
        {
            _isOnlineOnlyChecked = val;
            await BindLocationsList();
        }

        /// <summary>
        /// Sequence numbers are fixed constants, so the renderer can match the same frames across
        /// renders when diffing. They must stay unique within this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MessageBox>(0);
            builder.AddComponentReferenceCapture(1, value => _messageBox = (MessageBox)value);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-wrap align-items-center mb-4");

            builder.OpenComponent<DropdownEnum<DeviceFilterStatusUi>>(4);
            builder.AddComponentParameter(5, "Value", _selectedDeviceStatus);
            builder.AddComponentParameter(6, "ValueChanged",
                EventCallback.Factory.Create<DeviceFilterStatusUi?>(this, OnSelectedDeviceStatusChanged));
            builder.AddComponentParameter(7, "SortByLabel", true);
            builder.AddComponentParameter(8, "LeaveFirstAsItIs", true);
            builder.CloseComponent();

            builder.OpenComponent<Select2<Select2Item, int>>(9);
            builder.AddComponentParameter(10, "Items", _organizations);
            builder.AddComponentParameter(11, "SelectedValue", _selectedOrganization);
            builder.AddComponentParameter(12, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, OnSelectedOrganizationChanged));
            builder.AddComponentParameter(13, "PlaceHolder", LocalizationHelper.Localize(this, "SelectOrganization"));
            builder.AddComponentParameter(14, "Class", "ml-1 w-auto selector");
            builder.CloseComponent();

            builder.OpenComponent<CheckBox>(15);
            builder.AddComponentParameter(16, "Label", LocalizationHelper.Localize(this, "IsOnlineOnly"));
            builder.AddComponentParameter(17, "Checked", _isOnlineOnlyChecked);
            builder.AddComponentParameter(18, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, OnIsOnlineCheckedChanged));
            builder.AddComponentParameter(19, "Class", "ml-1");
            builder.CloseComponent();

            builder.OpenComponent<Select2<Select2ItemBase, int>>(20);
            builder.AddComponentParameter(21, "Items", _locations);
            builder.AddComponentParameter(22, "Class", "w-auto selector mr-1");
            builder.AddComponentParameter(23, "PlaceHolder", LocalizationHelper.Localize(this, "SelectLocation"));
            builder.AddComponentParameter(24, "SelectedValue", _selectedLocation);
            builder.AddComponentParameter(25, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, value => _selectedLocation = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(26);
            builder.AddComponentParameter(27, "Style", ButtonStyle.Success);
            builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, SetFilter));
            builder.AddComponentParameter(29, "Class", "ml-1");
            builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(content =>
                content.AddContent(31, LocalizationHelper.Localize(this, "Filter"))));
            builder.CloseComponent();

            builder.CloseElement();

            // The viewer and dialog exist only when the map is available and loading is done.
            // Until then _map and _modal stay null, which is why their uses are null-conditional.
            if (_mapAvailable && !_isLoading)
            {
                builder.OpenComponent<GeoLocationViewer>(32);
                builder.AddComponentParameter(33, "Points", _locationPoints);
                builder.AddComponentParameter(34, "GroupMarkers", true);
                builder.AddComponentParameter(35, "MapOnClick", EventCallback.Factory.Create<string>(this, MapOnClick));
                builder.AddComponentParameter(36, "IsAutoResize", true);
                // Captures the viewer so that SetFilter can push new points into it directly.
                builder.AddComponentReferenceCapture(37, value => _map = (GeoLocationViewer)value);
                builder.CloseComponent();

                builder.OpenComponent<DevicesOnMapModalDialog>(38);
                // Captures the dialog so MapOnClick can open it with the clicked marker's items.
                builder.AddComponentReferenceCapture(39, value => _modal = (DevicesOnMapModalDialog)value);
                builder.CloseComponent();
            }
        }
    }
}
