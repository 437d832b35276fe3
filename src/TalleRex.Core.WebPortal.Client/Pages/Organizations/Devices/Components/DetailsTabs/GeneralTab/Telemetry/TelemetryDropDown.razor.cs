/*
 * Wraps the shared DropdownSelector as a two-way bindable picker of five telemetry periods, from
 * the last hour to the last year. The items and their localized labels are built once per
 * component instance. A pick first updates SelectedTelemetryPeriod locally and then raises
 * SelectedTelemetryPeriodChanged so the parent can react, for example by reloading data.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class TelemetryDropDown : ComponentBase
{
    [Parameter]
    public TelemetryPeriod? SelectedTelemetryPeriod { get; set; }

    [Parameter]
    public EventCallback<TelemetryPeriod?> SelectedTelemetryPeriodChanged { get; set; }

    /// <summary>
    /// The keys are nullable to match the selector's value type, which also lets the selected value
    /// be null when no period is chosen.
    /// </summary>
    private readonly IReadOnlyList<DropdownSelectorItem<TelemetryPeriod?>> _items =
    [
        new() { Key = TelemetryPeriod.LastHour,  Label = LocalizationHelper.Localize(TelemetryPeriod.LastHour) },
        new() { Key = TelemetryPeriod.LastDay,   Label = LocalizationHelper.Localize(TelemetryPeriod.LastDay) },
        new() { Key = TelemetryPeriod.LastWeek,  Label = LocalizationHelper.Localize(TelemetryPeriod.LastWeek) },
        new() { Key = TelemetryPeriod.LastMonth, Label = LocalizationHelper.Localize(TelemetryPeriod.LastMonth) },
        new() { Key = TelemetryPeriod.LastYear,  Label = LocalizationHelper.Localize(TelemetryPeriod.LastYear) },
    ];

    private async Task OnPeriodChanged(TelemetryPeriod? value)
    {
        // The local value is set before the callback, so this component already holds the new
        // choice even if the parent never passes it back.
        SelectedTelemetryPeriod = value;
        await SelectedTelemetryPeriodChanged.InvokeAsync(value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "telemetry-selector");
        builder.OpenComponent<DropdownSelector<TelemetryPeriod?>>(2);
        builder.AddComponentParameter(3, "Items", _items);
        builder.AddComponentParameter(4, "SelectedValue", SelectedTelemetryPeriod);
        builder.AddComponentParameter(5, "SelectedValueChanged",
            EventCallback.Factory.Create<TelemetryPeriod?>(this, OnPeriodChanged));
        builder.AddComponentParameter(6, "DefaultLabel", LocalizationHelper.Localize(this, "SelectPeriod", null));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
