using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

#pragma warning disable CA1032 // Implement standard exception constructors

/// <summary>
/// Dropdown of times of day that sets the time on the bound date, keeping the date part.
/// </summary>
public class TimeSelector : InputComponentBase<DateTime?>
{
    private readonly List<DropdownItem<string>> _times = [];
    private string _selectedTime = string.Empty;

    /// <summary>
    /// A culture whose short time pattern uses 12-hour "h" gets "h:mm tt", so 13:30 shows as "1:30
    /// PM"; otherwise "HH:mm" gives "13:30". Parsing and listing must use the same format.
    /// </summary>
    private string _timeFormat
    {
        get
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h')
                ? "h:mm tt"
                : "HH:mm";
        }
    }

    /// <summary>
    /// A null selection keeps the date at midnight; with no current value, today is used.
    /// </summary>
    private Task SetValueTime(string? value)
    {
        //Get default date from current value or from today if value is null
        var date = Value?.Date ?? DateTime.Today;
        
        if (value is not null)
        {
            //Set selected time
            _selectedTime = value;

            //Parse time and sum to default date
            var time = DateTime.ParseExact(_selectedTime, _timeFormat, CultureInfo.CurrentCulture);
            // Only hours and minutes are taken from the parsed text; the parsed date is ignored.
            date = date.AddHours(time.Hour);
            date = date.AddMinutes(time.Minute);
        }

        //Set value
        CurrentValue = date;
        StateHasChanged();

        return Task.CompletedTask;
    }

    private void InitTimes()
    {
        _times.Clear();

        //Fill _times with one day intervals
        var timespan = TimeSpan.FromHours(0);
        // With the default 30-minute interval this yields 48 entries, from 00:00 to 23:30.
        var endTimespan = timespan.Add(TimeSpan.FromDays(1));
        while (timespan < endTimespan)
        {
            //Format timespan to time assuming today date
            var time = DateTime.Today.Add(timespan)
                .ToString(_timeFormat, CultureInfo.CurrentCulture);
            _times.Add(new DropdownItem<string>(time, time));
            // An IntervalMinutes of zero or less never advances, so the loop never ends.
            timespan = timespan.Add(TimeSpan.FromMinutes(IntervalMinutes));
        }
    }

    /// <summary>
    /// Interval in minutes between times in dropdown. Default <see langword="30" />.
    /// </summary>
    [Parameter]
    // ReSharper disable once PropertyCanBeMadeInitOnly.Global
    public int IntervalMinutes { get; set; } = 30;

    [Parameter]
    public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-inline-block time-selector " + Class);

        builder.OpenComponent<Dropdown.Dropdown<string>>(2);
        builder.AddComponentParameter(3, "Disabled", Disabled);
        builder.AddComponentParameter(4, "Items", (IEnumerable<DropdownItem<string>>)_times);
        builder.AddComponentParameter(5, "SelectedKey", _selectedTime);
        builder.AddComponentParameter(6, "SelectedKeyChanged",
            EventCallback.Factory.Create<string>(this, SetValueTime));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        //Init times
        InitTimes();

        //Fill selected time if Value is not null
        if (Value is not null)
        {
            // The displayed key must match one of the generated entries exactly; off-interval
            // times show no selection.
            _selectedTime = Value.Value.ToString(_timeFormat, CultureInfo.CurrentCulture);
        }
        else
        {
            _selectedTime = string.Empty;
        }

        base.OnParametersSet();
    }
}
