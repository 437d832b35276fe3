/*
 * Renders two columns of bar charts, one for positive and one for negative sentiment counts per
 * customer, by building the render tree by hand rather than from Razor markup. BuildRenderTree
 * opens the wrapper and grid elements, then calls RenderColumn once per list with a deferred
 * maximum and a selector for the count to draw. RenderColumn writes a localized title and then one
 * of two things. When the list has entries, it draws one labelled bar per contributor plus a
 * five-tick scale from GetScaleTicks. When the list is null or empty, it shows a localized no-data
 * message instead. Bar widths are percentages of the scale's last tick, not of the largest count.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class TopContributorsTab : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element so the scoped CSS rules that select on it match;
    /// it has to stay in step with the scope used by this component's stylesheet.
    /// </summary>
    private const string ScopeAttribute = "b-dzrgmuvagr";

    [Parameter]
    public List<TopContributorSentimentUi> TopPositiveContributors { get; set; } = new();

    [Parameter]
    public List<TopContributorSentimentUi> TopNegativeContributors { get; set; } = new();

    /// <summary>
    /// Largest positive count, or 0 when the list is null or empty; the Any check is needed because
    /// Max throws on an empty sequence.
    /// </summary>
    private int _maxPositiveValue => TopPositiveContributors?.Any() == true
        ? TopPositiveContributors.Max(x => x.PositiveSentimentCount)
        : 0;

    /// <summary>
    /// Same rule as above for the negative list, reading NegativeSentimentCount.
    /// </summary>
    private int _maxNegativeValue => TopNegativeContributors?.Any() == true
        ? TopNegativeContributors.Max(x => x.NegativeSentimentCount)
        : 0;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Outer wrapper, then the grid; both close after the two columns are written.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "top-contributors");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "top-contributors__grid");
        builder.AddAttribute(5, ScopeAttribute);

        // Both columns share RenderColumn: the delegate means the maximum is only evaluated on the
        // non-empty branch, and the selector picks which count each bar shows.
        RenderColumn(builder, 6, "positive", "PositiveTitle", TopPositiveContributors, () => _maxPositiveValue, x => x.PositiveSentimentCount);
        // Literal whitespace text node between the two columns, like the whitespace a .razor
        // template would emit; removing it can change spacing if the columns are laid out inline.
        builder.AddMarkupContent(7, "\r\n        \r\n        ");
        RenderColumn(builder, 8, "negative", "NegativeTitle", TopNegativeContributors, () => _maxNegativeValue, x => x.NegativeSentimentCount);

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderColumn(
        RenderTreeBuilder builder,
        int sequence,
        string modifier,
        string titleKey,
        List<TopContributorSentimentUi> contributors,
        Func<int> getMaxValue,
        Func<TopContributorSentimentUi, int> getCount)
    {
        // The region gives each RenderColumn call its own sequence-number space, so both columns
        // can reuse the literal numbers 0 to 51 without the diff matching one column's frames
        // against the other's.
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "top-contributors__column top-contributors__column--" + modifier);
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "top-contributors__title");
        builder.AddAttribute(5, ScopeAttribute);
        // Title text is looked up by key, PositiveTitle or NegativeTitle, through
        // LocalizationHelper with this component as context.
        builder.AddContent(6, LocalizationHelper.Localize(this, titleKey, null));
        builder.CloseElement();

        builder.AddMarkupContent(7, "\r\n            \r\n            ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "top-contributors__content");
        builder.AddAttribute(10, ScopeAttribute);

        // Null and empty lists both take the else branch and show the no-data text instead of a
        // chart.
        if (contributors?.Any() == true)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "top-contributors__chart");
            builder.AddAttribute(13, ScopeAttribute);

            // The list always holds five values starting at 0, so its last entry is the scale's
            // upper bound; a maximum of 37 gives 0, 10, 20, 30, 40.
            var ticks = GetScaleTicks(getMaxValue());
            int scaleMax = ticks.Last();

            foreach (var contributor in contributors)
            {
                int count = getCount(contributor);
                // Measured against the top tick rather than the largest count, so bars line up
                // with the scale: a count of 37 on a 0–40 scale gives 92.5.
                double percentage = scaleMax > 0 ? (double)count / scaleMax * 100d : 0d;

                // Sequence numbers inside the loop stay fixed literals, because Blazor expects
                // each source location to keep one number across iterations and renders.
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "top-contributors__item");
                builder.AddAttribute(16, ScopeAttribute);

                builder.OpenComponent<Tooltip>(17);
                builder.AddComponentParameter(18, "Title", contributor.CustomerName);
                builder.AddComponentParameter(19, "Placement", TooltipPlacement.Top);
                // The fragment runs later, when the Tooltip renders, and captures this pass's
                // contributor; each foreach pass gets its own variable, so each label shows its
                // own customer.
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(labelBuilder =>
                {
                    labelBuilder.OpenElement(21, "span");
                    labelBuilder.AddAttribute(22, "class", "top-contributors__label");
                    labelBuilder.AddAttribute(23, ScopeAttribute);
                    labelBuilder.AddContent(24, contributor.CustomerName);
                    labelBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.AddMarkupContent(25, "\r\n                                ");

                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "top-contributors__bar-container");
                builder.AddAttribute(28, ScopeAttribute);

                builder.OpenComponent<Tooltip>(29);
                // The bar's tooltip shows the customer name, a colon and the raw count, such as a
                // name followed by ": 37".
                builder.AddComponentParameter(30, "Title", $"{contributor.CustomerName}: {count}");
                builder.AddComponentParameter(31, "Placement", TooltipPlacement.Top);
                builder.AddAttribute(32, "ChildContent", (RenderFragment)(barBuilder =>
                {
                    barBuilder.OpenElement(33, "div");
                    barBuilder.AddAttribute(34, "class", "top-contributors__bar top-contributors__bar--" + modifier);
                    // InvariantCulture keeps a dot as the decimal separator, so 92.5 never becomes
                    // "92,5", which CSS would not parse as a width.
                    barBuilder.AddAttribute(35, "style", "width: " + percentage.ToString(CultureInfo.InvariantCulture) + "%;");
                    barBuilder.AddAttribute(36, ScopeAttribute);
                    barBuilder.OpenElement(37, "span");
                    barBuilder.AddAttribute(38, "class", "top-contributors__bar-value");
                    barBuilder.AddAttribute(39, ScopeAttribute);
                    barBuilder.AddContent(40, count);
                    barBuilder.CloseElement();
                    barBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
            }

            // The scale row follows all bars inside the chart element, with one span per tick.
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "top-contributors__scale");
            builder.AddAttribute(43, ScopeAttribute);
            foreach (int tick in ticks)
            {
                builder.OpenElement(44, "span");
                builder.AddAttribute(45, "class", "top-contributors__scale-tick");
                builder.AddAttribute(46, ScopeAttribute);
                builder.AddContent(47, tick);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "top-contributors__empty");
            builder.AddAttribute(50, ScopeAttribute);
            builder.AddContent(51, LocalizationHelper.Localize(this, "NoDataFound", null));
            builder.CloseElement();
        }

        builder.CloseElement();
        // Closes the content element, then the column element opened at the start of this method.
        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Builds five evenly spaced ticks from 0 up to a top value that covers maxValue, is a multiple
    /// of 4, and comes from a rounded step.
    /// </summary>
    private static List<int> GetScaleTicks(int maxValue)
    {
        if (maxValue <= 0)
        {
            // Reached only when the list has entries but its largest count is 0 or less; the fixed
            // 0–8 scale keeps the top tick above zero.
            return new List<int> { 0, 2, 4, 6, 8 };
        }

        // Calculate a nice interval for the scale
        // Aim for 4 intervals (0, 25%, 50%, 75%, 100%) of max value
        double rawInterval = maxValue / 4.0;

        // Round up to a "nice" number
        int interval;
        // Small maxima get fixed steps: 3 gives raw 0.75 and step 1, 6 gives 1.5 and step 2, and
        // 18 gives 4.5 and step 5.
        if (rawInterval <= 1)
        {
            interval = 1;
        }
        else if (rawInterval <= 2)
        {
            interval = 2;
        }
        else if (rawInterval <= 5)
        {
            interval = 5;
        }
        else
        {
            // Round to nearest 10, 20, 50, 100, etc.
            int magnitude = (int)Math.Pow(10, Math.Floor(Math.Log10(rawInterval)));
            double normalized = rawInterval / magnitude;
            if (normalized <= 1)
                interval = magnitude;
            else if (normalized <= 2)
                interval = 2 * magnitude;
            else if (normalized <= 5)
                interval = 5 * magnitude;
            else
                interval = 10 * magnitude;
        }

        // Ensure interval is at least 1 to avoid division by zero
        interval = Math.Max(1, interval);

        // Calculate max ticks needed
        int maxTick = (maxValue + interval - 1) / interval * interval;
        // Rounding up to a multiple of 4 makes maxTick / 4 exact, so the last tick equals maxTick.
        // Ticks can then drift from the step: for 50, step 20 gives 60 and ticks 0, 15, 30, 45,
        // 60, while 21 with step 10 gives 30, then 32.
        maxTick = (maxTick + 3) / 4 * 4;

        // Generate ticks at quarters of maxTick
        var ticks = new List<int>();
        for (int i = 0; i <= 4; i++)
        {
            // Integer multiples of the quarter, from 0 at i = 0 up to maxTick at i = 4.
            ticks.Add((maxTick / 4) * i);
        }

        return ticks;
    }
}
