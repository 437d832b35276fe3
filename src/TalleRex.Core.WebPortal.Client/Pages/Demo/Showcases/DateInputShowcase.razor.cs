/*
 * Renders a demo page of DateInput variants by building the render tree directly in C#.
 * BuildRenderTree wraps everything in a ShowcaseSection and passes BuildBody as its Body fragment.
 * BuildBody calls BuildSection once per input mode, and each section gets a fragment that calls
 * BuildSwatch once per variant. Each variant keeps its value in its own nullable DateTime field,
 * which the DateInput reads as Value and writes back through ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class DateInputShowcase : ComponentBase
{
    /// <summary>
    /// Emitted on every element this class builds as an attribute with a name but no value.
    /// </summary>
    private const string CssScope = "b-30y4gbcpa5";

    private DateTime? _date = new DateTime(2025, 6, 15);
    private DateTime? _dateWithIcon = new DateTime(2025, 6, 15);
    private DateTime? _dateDisabled = new DateTime(2025, 6, 15);
    /// <summary>
    /// All three modes bind through the same DateTime? parameter, so the time-only fields still
    /// carry a date, here 1 January.
    /// </summary>
    private DateTime? _time = new DateTime(2025, 1, 1, 14, 30, 0);
    private DateTime? _timeDisabled = new DateTime(2025, 1, 1, 14, 30, 0);
    private DateTime? _dateTime = new DateTime(2025, 6, 15, 14, 30, 0);
    private DateTime? _dateTimeDisabled = new DateTime(2025, 6, 15, 14, 30, 0);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "date-input");
        builder.AddComponentParameter(2, "Title", "DateInput");
        // The subtitle lambda gets its own builder, so its sequence number 4 is counted separately
        // from the numbers around it.
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddContent(4,
            "Native browser date/time picker with optional calendar icon trigger, min/max constraints, " +
            "and disabled state. Supports date-only, time-only, and date-time combined modes.")));
        // The method group converts to RenderFragment, so ShowcaseSection runs BuildBody wherever
        // it places its Body.
        builder.AddAttribute(5, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        BuildSection(builder, 0, "Date", "Date-only variants", grid =>
        {
            // The setter lambda writes the field on this instance, while value is only the field's
            // contents at the moment of rendering.
            BuildSwatch(grid, 0, "Default", DateInputType.Date, false, _date, value => _date = value);
            BuildSwatch(grid, 1, "With calendar icon", DateInputType.Date, false, _dateWithIcon, value => _dateWithIcon = value);
            BuildSwatch(grid, 2, "Disabled", DateInputType.Date, true, _dateDisabled, value => _dateDisabled = value);
        });

        BuildSection(builder, 1, "Time", "Time-only variants", grid =>
        {
            BuildSwatch(grid, 0, "Default", DateInputType.Time, false, _time, value => _time = value);
            BuildSwatch(grid, 1, "Disabled", DateInputType.Time, true, _timeDisabled, value => _timeDisabled = value);
        });

        BuildSection(builder, 2, "Date & Time", "Combined date-time variants", grid =>
        {
            BuildSwatch(grid, 0, "Default", DateInputType.DateTime, false, _dateTime, value => _dateTime = value);
            BuildSwatch(grid, 1, "Disabled", DateInputType.DateTime, true, _dateTimeDisabled, value => _dateTimeDisabled = value);
        });
    }

    private static void BuildSection(RenderTreeBuilder builder, int sequence, string title, string description, RenderFragment swatches)
    {
        // Opening a region gives the inner frames their own sequence space, so the fixed numbers 0
        // to 15 can repeat for every section without clashing.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "demo-section");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "demo-section-header");
        builder.AddAttribute(5, CssScope);
        builder.OpenElement(6, "h3");
        builder.AddAttribute(7, CssScope);
        builder.AddContent(8, title);
        builder.CloseElement();
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, CssScope);
        builder.AddContent(11, description);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "demo-dropdown-grid");
        builder.AddAttribute(14, CssScope);
        // Adding a RenderFragment as content runs it here, so the swatches land inside the grid
        // div.
        builder.AddContent(15, swatches);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildSwatch(RenderTreeBuilder builder, int sequence, string label, DateInputType type, bool disabled, DateTime? value, Action<DateTime?> setValue)
    {
        // The region lets every swatch reuse sequence numbers 0 to 11.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "article");
        builder.AddAttribute(1, "class", "demo-swatch demo-swatch-wide");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "demo-swatch-label");
        builder.AddAttribute(5, CssScope);
        builder.AddContent(6, label);
        builder.CloseElement();

        builder.OpenComponent<DateInput>(7);
        builder.AddComponentParameter(8, "Type", type);
        // Disabled is added only when true, and sequence 9 is skipped otherwise. The other numbers
        // stay fixed, so frames still line up between renders.
        if (disabled)
        {
            builder.AddComponentParameter(9, "Disabled", true);
        }
        builder.AddComponentParameter(10, "Value", value);
        // Creating the callback with this as its receiver makes this component re-render after
        // setValue runs. On that render, the updated field is passed back in as Value.
        builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseRegion();
    }
}
