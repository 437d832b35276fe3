/*
 * Draws one bar per dictionary entry, sized as that day's count in percent of the largest count.
 * Each bar sits in a tooltip that shows the raw count plus the optional TooltipText. The bar for
 * the current local weekday is highlighted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public class WeekDiagram : ComponentBase
{
    [Parameter]
    public IDictionary<DayOfWeek, int> Data { get; set; }

    [Parameter]
    public string TooltipText { get; set; }

    private IDictionary<DayOfWeek, double> _counts { get; set; }

    protected override void OnInitialized()
    {
        // Max throws on an empty Data. For example, counts 5 and 10 give a maximum of 10 and
        // heights of 50 and 100, while all zeros give 0/0, which is NaN.
        var maxValue = Data.Values.Max();
        // Heights are computed only here, once, while the tooltip reads Data on every render.
        _counts = Data.ToDictionary(pair => pair.Key, pair => (double)pair.Value / maxValue * 100);
        base.OnInitialized();
    }

    private string GetTooltipTitle(string value)
    {
        if (!string.IsNullOrEmpty(TooltipText))
        {
            value = value + " " + TooltipText;
        }

        return value;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "diagram");

        foreach (var day in _counts)
        {
            builder.OpenComponent<Tooltip>(2);
            builder.AddAttribute(3, "Title", GetTooltipTitle(Data[day.Key].ToString()));
            builder.AddAttribute(4, "Placement", TooltipPlacement.Bottom);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(dayBuilder =>
            {
                // NaN, which comes up when every count is zero, falls back to a 10% bar.
                var height = double.IsNaN(day.Value) ? 10d : day.Value;

                dayBuilder.OpenElement(6, "div");
                dayBuilder.AddAttribute(7, "class", "diagram-day " + (DateTime.Now.DayOfWeek == day.Key ? "active" : string.Empty));

                dayBuilder.OpenElement(8, "div");
                dayBuilder.AddAttribute(9, "class", "diagram-day__value");
                // The invariant culture keeps the decimal dot, so a count of 1 against a maximum
                // of 8 gives 12.5%, never 12,5%.
                dayBuilder.AddAttribute(10, "style", "height: " + $"{height.ToString(System.Globalization.CultureInfo.InvariantCulture)}%");
                dayBuilder.CloseElement();

                dayBuilder.OpenElement(11, "span");
                dayBuilder.AddAttribute(12, "class", "diagram-day__text");
                // Takes the first two letters of the English DayOfWeek name; Monday gives Mo.
                dayBuilder.AddContent(13, day.Key.ToString().Substring(0, 2));
                dayBuilder.CloseElement();

                dayBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
