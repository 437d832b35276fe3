/*
 * Renders a demo section of TimeSelector components: three that differ only in slot interval and
 * two that differ only in the disabled flag. Each selector's value lives in its own nullable
 * field. AddTimeSelector passes the field's current value down and sends a setter lambda back up
 * through ValueChanged. The callback is created with this component as receiver, so a change
 * writes the field and re-renders the page, which hands the new value back to that selector.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class TimeSelectorShowcase : ComponentBase
    {
        /// <summary>
        /// Each selector has its own field, so changing one leaves the others untouched; the three
        /// interval demos start at the same time, as do the two state demos.
        /// </summary>
        private DateTime? _time30 = new DateTime(2025, 1, 1, 9, 0, 0);
        private DateTime? _time15 = new DateTime(2025, 1, 1, 9, 0, 0);
        private DateTime? _time60 = new DateTime(2025, 1, 1, 9, 0, 0);
        private DateTime? _timeEnabled = new DateTime(2025, 1, 1, 14, 30, 0);
        private DateTime? _timeDisabled = new DateTime(2025, 1, 1, 14, 30, 0);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "time-selector");
            builder.AddComponentParameter(2, "Title", "TimeSelector");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddMarkupContent(4,
                "\r\n                Dropdown-based time picker that generates time slots at a configurable interval.\r\n                Supports disabled state and binds to DateTime?.\r\n            ")));
            builder.AddComponentParameter(5, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder body)
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Intervals</h3>\r\n                <span>Different slot intervals</span></div>");
            body.OpenElement(9, "div");
            body.AddAttribute(10, "class", "demo-dropdown-grid");
            // Each call reserves ten sequence numbers, sequence through sequence+9, so the calls
            // step by ten: 11, 21 and 31 here, then 46 and 56 in the second section.
            AddTimeSelector(body, 11, "30-minute intervals (default)", 30, false, _time30, value => _time30 = value);
            AddTimeSelector(body, 21, "15-minute intervals", 15, false, _time15, value => _time15 = value);
            AddTimeSelector(body, 31, "60-minute intervals", 60, false, _time60, value => _time60 = value);
            body.CloseElement();
            body.CloseElement();

            body.OpenElement(41, "div");
            body.AddAttribute(42, "class", "demo-section");
            body.AddMarkupContent(43, "<div class=\"demo-section-header\"><h3>States</h3>\r\n                <span>Enabled vs disabled</span></div>");
            body.OpenElement(44, "div");
            body.AddAttribute(45, "class", "demo-dropdown-grid");
            // Passing null for the interval leaves the IntervalMinutes parameter unset, so these
            // selectors use whatever interval TimeSelector applies on its own.
            AddTimeSelector(body, 46, "Enabled", null, false, _timeEnabled, value => _timeEnabled = value);
            AddTimeSelector(body, 56, "Disabled", null, true, _timeDisabled, value => _timeDisabled = value);
            body.CloseElement();
            body.CloseElement();
        }

        /// <summary>
        /// Wraps a labelled TimeSelector in an article element. setValue must write the caller's
        /// field, because value is only a copy read at render time.
        /// </summary>
        private void AddTimeSelector(RenderTreeBuilder builder, int sequence, string label, int? intervalMinutes, bool disabled, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenElement(sequence, "article");
            builder.AddAttribute(sequence + 1, "class", "demo-swatch demo-swatch-wide");
            builder.OpenElement(sequence + 2, "span");
            builder.AddAttribute(sequence + 3, "class", "demo-swatch-label");
            builder.AddContent(sequence + 4, label);
            builder.CloseElement();
            builder.OpenComponent<TimeSelector>(sequence + 5);
            // The optional parameters keep fixed offsets, +6 and +7, even when skipped. This way
            // Value and ValueChanged have the same relative sequence numbers in every call and
            // diffing stays stable.
            if (intervalMinutes.HasValue)
            {
                builder.AddComponentParameter(sequence + 6, "IntervalMinutes", intervalMinutes.Value);
            }
            if (disabled)
            {
                builder.AddComponentParameter(sequence + 7, "Disabled", true);
            }
            builder.AddComponentParameter(sequence + 8, "Value", value);
            // Wrapping the Action in an EventCallback tied to this component makes Blazor
            // re-render after the setter runs, which pushes the updated field back in as Value.
            builder.AddComponentParameter(sequence + 9, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
