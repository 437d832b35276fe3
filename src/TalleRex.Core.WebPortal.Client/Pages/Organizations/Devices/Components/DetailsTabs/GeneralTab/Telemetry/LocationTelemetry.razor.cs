/*
 * Places a device's reported locations for a selectable period on a map, with a period drop-down
 * above it. Changing the period fetches the telemetry again, keeps one location string per date,
 * and walks them in order. Each time the location changes, a point is added; points at identical
 * coordinates are merged into one marker with a list of date titles. When geolocation is enabled,
 * the first location is replaced by coordinates looked up from the device's external IPv4 address.
 * The shared _locationPoints list is rebuilt on every load, and the map is rendered only when it
 * holds at least one point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry
{
    public class LocationTelemetry : ComponentBase
    {
        [Inject] public IDevicesController DevicesController { get; set; }
        [Inject] public IJSRuntime Js { get; set; }
        [Inject] public ISystemSettingsController SystemSettingsController { get; set; }

        [Parameter] public DeviceInfoUi DeviceInfo { get; set; }

        private bool _isLoading;

        private List<LocationPoint> _locationPoints;

        private TelemetryPeriod? _selectedTelemetry;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await TelemetryPeriodChanged(TelemetryPeriod.Last7Days);
        }

        /// <summary>
        /// The Where filter compares against current while the loop runs, because it is evaluated
        /// lazily, so only changes of location go through; for example, A, A, B, A adds A, B, A,
        /// and the last A merges into the first marker with a new title.
        /// </summary>
        private async Task ChartData(Dictionary<DateTime, string> data)
        {
            string current = null;
            foreach (var item in data.Where(item => item.Value != current))
            {
                // Only the first change, or the one after a null location has reset current, tries
                // the IP lookup. If the lookup throws or there is no IP info, the code falls
                // through and plots the reported value.
                if (current == null && (DeviceInfo?.GeolocationApiEnabled ?? false))
                {
                    try
                    {
                        var serverExternalIp = DeviceInfo.Info?.SystemInfo?.Ip;
                        if (serverExternalIp != null)
                        {
                            // Addresses that contain ':' (IPv6) or are empty are passed on as
                            // null, so the lookup returns null and nothing is plotted for this
                            // item.
                            var externalIp = !string.IsNullOrEmpty(serverExternalIp.ExternalIp) && !serverExternalIp.ExternalIp.Contains(':')
                                ? serverExternalIp.ExternalIp.Trim()
                                : null;
                            var geolocation = await GetGeolocationByExternalIp(externalIp);
                            current = item.Value;
                            Add(geolocation, item.Key.ToString("g"));
                            continue;
                        }
                    }
                    catch
                    {
                    }
                }

                current = item.Value;
                Add(item.Value, item.Key.ToString("g"));
            }
        }

        private void Add(string location, string title, string url = null)
        {
            // Expects a "lat,lon" string in invariant culture. A null string adds nothing, and
            // text that cannot be parsed throws FormatException out of the loop when it comes from
            // the fall-through path.
            Add(location?.Split(',').Select(o => decimal.Parse(o.Trim(), CultureInfo.InvariantCulture)).ToArray(), title, url);
        }

        private void Add(decimal[] location, string title, string url = null)
        {
            if (location == null)
            {
                return;
            }

            // Points match only on exactly equal latitude and longitude, so nearby but different
            // readings become separate markers.
            var point = _locationPoints?.FirstOrDefault(o => o.Location != null && o.Location[0] == location[0] && o.Location[1] == location[1]);
            if (point != null)
            {
                // A title already on the marker, compared case-insensitively, is not added twice.
                if (!point.Items.Any(x => string.Equals(x.Title, title, StringComparison.OrdinalIgnoreCase)))
                {
                    point.Items.Add(new LocationPointItem { Title = title, Url = url });
                }

                return;
            }

            _locationPoints?.Add(new LocationPoint
            {
                Location = location,
                Items = new List<LocationPointItem> { new() { Title = title, Url = url } }
            });
        }

        private async Task PrepareChart(TelemetryPeriod? telemetryPeriod)
        {
            // The list is reset before loading, so markers from the previous period do not build
            // up, and Add has a non-null list to append to.
            _locationPoints = [];
            _isLoading = true;
            // The period comes from _selectedTelemetry, not the argument, so
            // TelemetryPeriodChanged must assign the field before calling this method.
            var data = await GetTelemetryData(_selectedTelemetry);

            if (data != null && data.Count > 0)
            {
                await ChartData(data);
            }

            _isLoading = false;
        }

        async Task TelemetryPeriodChanged(TelemetryPeriod? telemetryPeriod)
        {
            _selectedTelemetry = telemetryPeriod;
            await PrepareChart(telemetryPeriod);
        }

        private async Task<Dictionary<DateTime, string>> GetTelemetryData(TelemetryPeriod? telemetryPeriod)
        {
            try
            {
                if (DeviceInfo != null)
                {
                    var telemetry = await DevicesController.GetTelemetry(DeviceInfo.Id, telemetryPeriod);
                    // If several records share a date, only the first one is kept, so duplicate
                    // date keys do not make ToDictionary throw.
                    return telemetry.GroupBy(o => o.Date).Select(x => x.First()).ToDictionary(o => o.Date, o => o.Location);
                }
            }
            catch (Exception e)
            {
                // A failed fetch shows a toast and returns null, and the component then shows
                // "NoInfo".
                await ErrorHelper.ToastError(Js, e);
            }

            return null;
        }

        private async Task<string> GetGeolocationByExternalIp(string externalIp)
        {
            if (string.IsNullOrWhiteSpace(externalIp))
            {
                return null;
            }

            var geolocationData = await SystemSettingsController.GetIpGeolocationDataFromDb(externalIp);

            return BuildLocationLatLon(geolocationData);
        }

        private string BuildLocationLatLon(IpGeolocationDataUi geolocationData)
        {
            if (geolocationData == null)
            {
                return null;
            }

            // A missing coordinate counts as 0. Latitude 48.1 with no longitude gives "48.1,0",
            // but when both are 0 the result is null, so (0,0) is never plotted.
            var latitude = geolocationData.LocationLatitude ?? 0;
            var longitude = geolocationData.LocationLongitude ?? 0;
            if (latitude != 0 || longitude != 0)
            {
                // Invariant culture keeps '.' as the decimal mark, so Add can split on the comma
                // and parse the text back.
                return string.Create(CultureInfo.InvariantCulture, $"{latitude},{longitude}");
            }

            return null;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelemetryDropDown>(0);
            builder.AddComponentParameter(1, "SelectedTelemetryPeriodChanged", EventCallback.Factory.Create<TelemetryPeriod?>(this, TelemetryPeriodChanged));
            builder.AddComponentParameter(2, "SelectedTelemetryPeriod", _selectedTelemetry);
            builder.CloseComponent();

            // The map is checked first, so markers already added are shown in place of the
            // spinner.
            if (_locationPoints != null && _locationPoints.Count > 0)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "map");
                builder.OpenComponent<GeoLocationViewer>(5);
                builder.AddComponentParameter(6, "Points", _locationPoints.ToArray());
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(7);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(8, "p");
            builder.AddContent(9, LocalizationHelper.Localize(this, "NoInfo"));
            builder.CloseElement();
        }
    }
}
