/*
 * Edits a duration held in seconds as a count plus a unit of days, hours, minutes or seconds. At
 * initialization the IntervalLocal setter splits Interval into the largest unit that divides it
 * evenly. After that, the count input and the unit dropdown edit the private fields, and each edit
 * recombines them into seconds through the IntervalLocal getter, stores the result in Interval and
 * raises IntervalChanged. Interval is read only in OnInitialized, so from then on the private
 * fields are the source of the displayed values.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Shared.Schedule;

public class ScheduleInterval : ComponentBase
{
    [Parameter]
    public int Interval { get; set; }
    [Parameter]
    public EventCallback<int> IntervalChanged { get; set; }

    private int _interval;
    private IntervalUnits? _intervalUnit;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingContentWrapper>(0);
        builder.AddAttribute(1, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<NumberInput<int?>>(2);
            body.AddComponentParameter(3, "Value", (int?)_interval);
            body.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int?>(this, OnIntervalChanged));
            body.CloseComponent();
        }));
        builder.AddAttribute(5, "TrailingContent", (RenderFragment)(trailing =>
        {
            trailing.OpenComponent<EnumDropdownSelector<IntervalUnits>>(6);
            trailing.AddComponentParameter(7, "Value", _intervalUnit);
            trailing.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<IntervalUnits?>(this, OnUnitChanged));
            trailing.AddComponentParameter(9, "Class", "styled-as-input schedule-interval-units");
            trailing.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Converts between total seconds and the count/unit pair: reading multiplies the count by the
    /// unit's seconds, and writing picks the unit.
    /// </summary>
    private int IntervalLocal
    {
        get
        {
            var k = 1;
            // A null unit matches no case, so k stays 1 and the count is read as seconds; for
            // example, 3 with Hours gives 10800.
            switch (_intervalUnit)
            {
                case IntervalUnits.Days:
                    {
                        k = 24 * 3600;
                        break;
                    }
                case IntervalUnits.Hours:
                    {
                        k = 3600;
                        break;
                    }
                case IntervalUnits.Minutes:
                    {
                        k = 60;
                        break;
                    }
                case IntervalUnits.Seconds:
                    {
                        k = 1;
                        break;
                    }
            }
            return _interval * k;
        }
        set
        {
            var interval = value;
            // Checks run from the largest unit to the smallest: 7200 is not a whole number of days
            // but is 2 hours, 5400 becomes 90 minutes, 90 stays 90 seconds, and 0 becomes 0 days.
            if (interval % (24 * 3600) == 0)
            {
                _intervalUnit = IntervalUnits.Days;
                _interval = interval / (24 * 3600);
            }
            else if (interval % 3600 == 0)
            {
                _intervalUnit = IntervalUnits.Hours;
                _interval = interval / 3600;
            }
            else if (interval % 60 == 0)
            {
                _intervalUnit = IntervalUnits.Minutes;
                _interval = interval / 60;
            }
            else
            {
                _intervalUnit = IntervalUnits.Seconds;
                _interval = interval;
            }
        }
    }

    protected override void OnInitialized()
    {
        IntervalLocal = Interval;

        base.OnInitialized();
    }

    private async Task OnIntervalChanged(int? interval)
    {
        // A cleared input arrives as null and is stored as a count of 0.
        _interval = interval ?? 0;

        Interval = IntervalLocal;
        await IntervalChanged.InvokeAsync(Interval);
    }

    private async Task OnUnitChanged(IntervalUnits? unit)
    {
        // The count is kept while the unit changes, so switching 90 minutes to hours yields 90
        // hours, which is 324000 seconds.
        _intervalUnit = unit;

        Interval = IntervalLocal;
        await IntervalChanged.InvokeAsync(Interval);
    }
}
