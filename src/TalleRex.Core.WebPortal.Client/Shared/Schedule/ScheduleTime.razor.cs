/*
 * Edits the time of day of a DateTimeOffset through hour and minute number inputs. Each time
 * parameters are set, the ValueLocal setter copies Value's hour and minute into private fields.
 * Each edit rebuilds a value from those fields through the ValueLocal getter and raises
 * ValueChanged. The rebuilt value carries a fixed date and zero seconds, so only the hour and
 * minute survive a round trip.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Schedule;

public class ScheduleTime : ComponentBase
{
    [Parameter]
    public DateTimeOffset Value { get; set; }
    [Parameter]
    public EventCallback<DateTimeOffset> ValueChanged { get; set; }
    [Parameter]
    public bool Disabled { get; set; }

    private int _hours;
    private int _minutes;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingContentWrapper>(0);
        builder.AddAttribute(1, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<NumberInput<int?>>(2);
            body.AddComponentParameter(3, "Value", (int?)_hours);
            body.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int?>(this, OnHoursChanged));
            body.AddComponentParameter(5, "Min", (int?)0);
            body.AddComponentParameter(6, "Max", (int?)23);
            body.AddComponentParameter(7, "Disabled", Disabled);
            body.CloseComponent();
        }));
        builder.AddAttribute(8, "TrailingContent", (RenderFragment)(trailing =>
        {
            // Static colon separator between the hour and minute inputs.
            trailing.AddMarkupContent(9, "<div class=\"input-group-prepend input-group-append\"><span class=\"input-group-text\">:</span></div>");
            trailing.OpenComponent<NumberInput<int?>>(10);
            trailing.AddComponentParameter(11, "Value", (int?)_minutes);
            trailing.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<int?>(this, OnMinutesChanged));
            trailing.AddComponentParameter(13, "Min", (int?)0);
            trailing.AddComponentParameter(14, "Max", (int?)59);
            trailing.AddComponentParameter(15, "Disabled", Disabled);
            trailing.CloseComponent();
            trailing.OpenElement(17, "div");
            trailing.AddAttribute(18, "class", "input-group-append");
            trailing.OpenElement(19, "span");
            trailing.AddAttribute(20, "class", "input-group-text bg-transparent");
            trailing.OpenElement(21, "i");
            trailing.AddAttribute(22, "class", IconsHelper.Class(IconUi.Clock));
            trailing.CloseElement();
            trailing.CloseElement();
            trailing.CloseElement();
        }));
        builder.CloseComponent();
    }

    private DateTimeOffset ValueLocal
    {
        get
        {
            // The date is fixed at 1 January 2000 and seconds are 0; the DateTime has unspecified
            // kind, so the implicit conversion to DateTimeOffset applies the local time zone's
            // offset.
            var date = new DateTime(2000, 1, 1, _hours, _minutes, 0);
            return date;
        }
        set
        {
            _minutes = value.Minute;
            _hours = value.Hour;
        }
    }

    /// <summary>
    /// Runs on every parameter update, so a new Value from the parent overwrites the hour and
    /// minute fields each time.
    /// </summary>
    protected override void OnParametersSet()
    {
        ValueLocal = Value;

        base.OnParametersSet();
    }

    private async Task OnHoursChanged(int? value)
    {
        _hours = value ?? 0;

        // The range check keeps an invalid hour away from the DateTime constructor; for 25 the
        // previous Value is kept and raised again unchanged.
        if (_hours >= 0 && _hours < 24)
            Value = ValueLocal;

        await ValueChanged.InvokeAsync(Value);
    }

    private async Task OnMinutesChanged(int? value)
    {
        _minutes = value ?? 0;

        // The same rule applies to minutes: 60 or more leaves Value as it was while ValueChanged
        // is still raised.
        if (_minutes >= 0 && _minutes < 60)
            Value = ValueLocal;

        await ValueChanged.InvokeAsync(Value);
    }
}
