/*
 * Shows a device's connection and disconnection events as a vertical timeline for a chosen period.
 * Initialization loads the last week, and each period picked in TelemetryDropDown calls
 * TelemetryPeriodChanged, which fetches events through IDevicesController into _data.
 * BuildRenderTree always draws the dropdown first. It then shows the sorted timeline once data is
 * loaded, a spinner while a fetch runs, and a no-info message when no result has been stored.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Radzen;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.TimeLine;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class TimelineTelemetry : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IDevicesController DevicesController { get; set; } = null!;

    [Parameter]
    public DeviceInfoUi? DeviceInfo { get; set; }

    /// <summary>
    /// _data stays null until a fetch stores a result. An empty array still counts as loaded and
    /// renders an empty timeline, not the no-info text.
    /// </summary>
    private bool _isLoading;
    private TelemetryPeriod? _selectedTelemetry;
    private ScreenConnectTelemetryUi[]? _data;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The fetch is awaited here, so the first render can happen while _isLoading is true and
        // the spinner shows until the first week of events arrives.
        await TelemetryPeriodChanged(TelemetryPeriod.LastWeek);
    }

    private async Task TelemetryPeriodChanged(TelemetryPeriod? telemetryPeriod)
    {
        _selectedTelemetry = telemetryPeriod;
        _isLoading = true;
        try
        {
            // When the device has no such id, no request is made and _data becomes an empty array.
            // DeviceInfo is read at call time, so each period change uses the current parameter
            // value.
            _data = DeviceInfo?.Info?.SystemInfo?.ScreenConnectId != null
                ? await DevicesController.GetTimeLineTelemetryData(DeviceInfo.Guid,
                    DeviceInfo.Info.SystemInfo.ScreenConnectId, telemetryPeriod)
                : [];
        }
        catch (Exception ex)
        {
            // On failure the error is shown as a toast and _data keeps what it held before, which
            // is null after a failed first load.
            await Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // finally clears the flag whether or not the fetch succeeds, so the spinner is removed
            // once the call ends.
            _isLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelemetryDropDown>(0);
        builder.AddComponentParameter(1, "SelectedTelemetryPeriodChanged",
            EventCallback.Factory.Create<TelemetryPeriod?>(this, TelemetryPeriodChanged));
        builder.AddComponentParameter(2, "SelectedTelemetryPeriod", _selectedTelemetry);
        builder.CloseComponent();

        // Data shows only when no fetch is running, so a period change replaces the old timeline
        // with the spinner until the new result arrives.
        if (_data != null && !_isLoading)
        {
            builder.OpenComponent<TimeLine>(3);
            builder.AddComponentParameter(4, "Orientation", Orientation.Vertical);
            builder.AddComponentParameter(5, "Class", "overflow-auto");
            builder.AddComponentParameter(6, "Items", (RenderFragment)(itemsBuilder =>
            {
                // Events are sorted by Time before drawing. Only Connected and Disconnected types
                // make an item, and any other type is skipped.
                foreach (var item in _data.OrderBy(x => x.Time))
                {
                    if (item.Type == SCHostSessionEventTypeUi.Connected)
                    {
                        // The two branches use separate sequence numbers, so the renderer's diff
                        // keeps connect and disconnect items apart.
                        itemsBuilder.OpenComponent<TimeLineItem>(7);
                        itemsBuilder.AddComponentParameter(8, "PointVariant", Variant.Outlined);
                        itemsBuilder.AddComponentParameter(9, "PointShadow", 0);
                        itemsBuilder.AddComponentParameter(10, "PointSize", PointSize.Large);
                        itemsBuilder.AddComponentParameter(11, "PointStyle", PointStyle.Success);
                        itemsBuilder.AddComponentParameter(12, "Label", $"{item.Time.ToLocalTime():G}");
                        itemsBuilder.AddComponentParameter(13, "Text", item.Name + " Connected");
                        itemsBuilder.AddComponentParameter(14, "PointContent", (RenderFragment)(pointBuilder =>
                            pointBuilder.AddMarkupContent(15, "<i class=\"fas fa-2x fa-user-plus\"></i>")));
                        itemsBuilder.CloseComponent();
                    }

                    if (item.Type == SCHostSessionEventTypeUi.Disconnected)
                    {
                        itemsBuilder.OpenComponent<TimeLineItem>(16);
                        itemsBuilder.AddComponentParameter(17, "PointVariant", Variant.Outlined);
                        itemsBuilder.AddComponentParameter(18, "PointShadow", 0);
                        itemsBuilder.AddComponentParameter(19, "PointSize", PointSize.Large);
                        itemsBuilder.AddComponentParameter(20, "PointStyle", PointStyle.Warning);
                        itemsBuilder.AddComponentParameter(21, "Label", $"{item.Time.ToLocalTime():G}");
                        itemsBuilder.AddComponentParameter(22, "Text", item.Name + " Disconnected");
                        itemsBuilder.AddComponentParameter(23, "PointContent", (RenderFragment)(pointBuilder =>
                            pointBuilder.AddMarkupContent(24, "<i class=\"fas fa-2x fa-user-minus\"></i>")));
                        itemsBuilder.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            return;
        }

        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(25);
            builder.CloseComponent();
            return;
        }

        // This is reached only when _data is null and nothing is loading, which means no fetch has
        // stored a result yet, for example after a failed first load.
        builder.OpenElement(26, "p");
        builder.AddContent(27, LocalizationHelper.Localize(this, "NoInfo", null));
        builder.CloseElement();
    }
}
