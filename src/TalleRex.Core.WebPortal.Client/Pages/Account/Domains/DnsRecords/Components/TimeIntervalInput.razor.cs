/*
 * Lets the user edit a duration stored in seconds as a number plus a unit of days, hours, minutes
 * or seconds. When the bound Seconds changes from outside, OnParametersSet picks the largest unit
 * that divides it evenly and shows the quotient. When the user edits the number or the unit, the
 * property setters call UpdateSeconds, which multiplies back and raises SecondsChanged.
 * _prevSeconds holds the last value seen or sent, so the parent echoing that value back does not
 * reset the display.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;

public class TimeIntervalInput : ComponentBase
{
    [Parameter]
    public ulong Seconds
    {
        get;
        set;
    }

    [Parameter]
    public EventCallback<ulong> SecondsChanged
    {
        get;
        set;
    }

    /// <summary>
    /// Filled once in OnInitialized; the order of the entries is the order the dropdown shows.
    /// </summary>
    private readonly List<DropdownSelectorItem<TimeUnit>> _timeUnits = new();

    private TimeUnit _selectedUnit;
    /// <summary>
    /// Changing the unit keeps the number and changes the total, so 5 with Hours switched to
    /// Minutes becomes 300 seconds.
    /// </summary>
    private TimeUnit SelectedUnit
    {
        get => _selectedUnit;
        set
        {
            _selectedUnit = value;
            UpdateSeconds();
        }
    }

    private ulong _displayValue;
    private ulong DisplayValue
    {
        get => _displayValue;
        set
        {
            _displayValue = value;
            UpdateSeconds();
        }
    }

    /// <summary>
    /// Last Seconds value applied or sent out, compared in OnParametersSet.
    /// </summary>
    private ulong _prevSeconds;

    protected override void OnInitialized()
    {
        _timeUnits.Add(new DropdownSelectorItem<TimeUnit>(TimeUnit.Days, "Days"));
        _timeUnits.Add(new DropdownSelectorItem<TimeUnit>(TimeUnit.Hours, "Hours"));
        _timeUnits.Add(new DropdownSelectorItem<TimeUnit>(TimeUnit.Minutes, "Minutes"));
        _timeUnits.Add(new DropdownSelectorItem<TimeUnit>(TimeUnit.Seconds, "Seconds"));
    }

    protected override void OnParametersSet()
    {
        // Skipping an unchanged value keeps the user's chosen unit; after typing 60 in Seconds,
        // the echoed 60 is not redisplayed as 1 Minute.
        if (Seconds == _prevSeconds)
        {
            return;
        }

        // For example, 7200 is not a multiple of 86400 but is of 3600, so it shows as 2 Hours.
        if (Seconds % 86400 == 0)
        {
            // The field is set directly so the unit is in place before DisplayValue's setter runs
            // UpdateSeconds. The product then equals Seconds, so no callback fires.
            _selectedUnit = TimeUnit.Days;
            DisplayValue = Seconds / 86400;
        }
        else if (Seconds % 3600 == 0)
        {
            _selectedUnit = TimeUnit.Hours;
            DisplayValue = Seconds / 3600;
        }
        else if (Seconds % 60 == 0)
        {
            _selectedUnit = TimeUnit.Minutes;
            DisplayValue = Seconds / 60;
        }
        else
        {
            _selectedUnit = TimeUnit.Seconds;
            DisplayValue = Seconds;
        }

        _prevSeconds = Seconds;
    }

    private void UpdateSeconds()
    {
        var scale = SelectedUnit switch
        {
            TimeUnit.Days => 86400UL,
            TimeUnit.Hours => 3600UL,
            TimeUnit.Minutes => 60UL,
            TimeUnit.Seconds => 1UL,
            _ => 1UL
        };

        // Example: 3 with Days gives 3 × 86400 = 259200.
        var newSeconds = DisplayValue * scale;
        if (newSeconds != Seconds)
        {
            Seconds = newSeconds;
            // Recording the sent value makes the parent's echo of it a no-op in OnParametersSet.
            _prevSeconds = newSeconds;
            SecondsChanged.InvokeAsync(Seconds);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dr-time-interval");

        builder.OpenComponent<NumberInput<ulong>>(2);
        builder.AddComponentParameter(3, "Min", 0UL);
        builder.AddComponentParameter(4, "Value", DisplayValue);
        // Assigning through the DisplayValue property runs UpdateSeconds on every edit.
        builder.AddComponentParameter(5, "ValueChanged",
            EventCallback.Factory.Create<ulong>(this, value => DisplayValue = value));
        builder.CloseComponent();

        builder.AddMarkupContent(6, "\r\n    ");

        builder.OpenComponent<DropdownSelector<TimeUnit>>(7);
        builder.AddComponentParameter(8, "Class", "styled-as-input dr-time-interval-unit");
        builder.AddComponentParameter(9, "Items", (IReadOnlyList<DropdownSelectorItem<TimeUnit>>)_timeUnits);
        builder.AddComponentParameter(10, "HideCheckmarks", false);
        builder.AddComponentParameter(11, "AllowClear", false);
        builder.AddComponentParameter(12, "SelectedValue", SelectedUnit);
        builder.AddComponentParameter(13, "SelectedValueChanged",
            EventCallback.Factory.Create<TimeUnit>(this, value => SelectedUnit = value));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
