using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Input select to filter searching sign-up sheet by a specific date
/// and also allows to change the currently filtered week.
/// </summary>
public class WeekSelector : ComponentBase
{
    /// <summary>
    /// Starts at the current local date and time; ChangeWeek shifts it while keeping the time of
    /// day.
    /// </summary>
    private DateTime _weekDate = DateTime.Now;        // Filtered week

    /// <summary>
    /// Event triggered when the date filtered in the WeekSelector component changes. 
    /// </summary>
    [Parameter] public EventCallback<DateTime> DateChanged { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "week-selector");

        builder.OpenElement(2, "button");
        builder.AddAttribute(3, "class", "week-selector-button");
        // Moves back seven days, and ChangeWeek(1) moves forward seven days.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeWeek(-1)));
        builder.AddMarkupContent(5, "<i class=\"brilalin-arrow left\"></i>");
        builder.CloseElement();

        builder.OpenComponent<DateInput.DateInput>(6);
        builder.AddComponentParameter(7, "Value", (DateTime?)_weekDate);
        // Choosing a date in the input replaces the week date and notifies the parent.
        builder.AddComponentParameter(8, "ValueChanged",
            EventCallback.Factory.Create<DateTime?>(this, RefreshTable));
        builder.AddComponentParameter(9, "class", "week-selector-date-input");
        builder.CloseComponent();

        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "class", "week-selector-button");
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeWeek(1)));
        builder.AddMarkupContent(13, "<i class=\"brilalin-arrow right\"></i>");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Changes filtered date with the selected by the user
    /// and refreshes view.
    /// </summary>
    private async Task RefreshTable(DateTime? date)
    {
        // A cleared input (null) leaves the current week in place and raises nothing.
        if (date is not null && date.HasValue)
        {
            _weekDate = date.Value;
            await DateChanged.InvokeAsync(_weekDate);
        }
    }

    /// <summary>
    /// Changes the week to be filtered.
    /// </summary>
    /// <param name="direction">1 for the next week and -1 for the previous week.</param>
    private async Task ChangeWeek(int direction)
    {
        // For example, a direction of -1 on the 10th gives the 3rd.
        _weekDate = _weekDate.AddDays(7 * direction);

        await RefreshTable(_weekDate);
    }
}
