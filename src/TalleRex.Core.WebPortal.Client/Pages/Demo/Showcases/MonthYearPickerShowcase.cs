/*
 * Renders two MonthYearPicker instances inside a ShowcaseSection, one with a Title and one
 * without, each wired to its own pair of month and year fields. A picker reports a choice through
 * OnMonthSelected or OnYearSelected, and the matching lambda writes the value into this
 * component's field. Because each callback is created with this component as its receiver, the
 * component then re-renders and passes the new values back down as SelectedMonth and SelectedYear.
 * The two pairs never share state, so changing one picker leaves the other untouched.
 */
using System;
using TalleRex.Core.WebPortal.Components.DatePickers;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class MonthYearPickerShowcase : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// The pair for the titled picker, taken from the local clock when the component is
        /// constructed. Later renders never reread the clock, so only the callbacks change these
        /// values.
        /// </summary>
        private int _month = DateTime.Now.Month;
        private int _year = DateTime.Now.Year;
        /// <summary>
        /// A separate pair for the picker without a title, so its selection moves independently of
        /// the first.
        /// </summary>
        private int _month2 = DateTime.Now.Month;
        private int _year2 = DateTime.Now.Year;

        /// <summary>
        /// Lays out one demo-section with a header and a demo-stack div holding two article
        /// swatches, each containing a label span and one picker.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddAttribute(1, "Id", "month-year-picker");
            __builder.AddAttribute(2, "Title", "MonthYearPicker");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The subtitle is added as raw markup, including its line breaks and indentation,
                // rather than as text content.
                __builder2.AddMarkupContent(4, "\r\n                Dropdown picker for selecting a month and year independently via two tabs.\r\n                Supports optional title label and callbacks for month/year selection events.\r\n            ");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                // This is the CSS isolation scope marker. It is repeated on every element and
                // inside each markup string so the page's scoped styles apply to all of them.
                __builder2.AddAttribute(8, "b-bogj2ghw93");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\" b-bogj2ghw93><h3 b-bogj2ghw93>Default</h3>\r\n                <span b-bogj2ghw93>Month/year picker with title</span></div>\r\n\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "demo-stack");
                __builder2.AddAttribute(12, "b-bogj2ghw93");
                __builder2.OpenElement(13, "article");
                __builder2.AddAttribute(14, "class", "demo-swatch demo-swatch-wide");
                __builder2.AddAttribute(15, "b-bogj2ghw93");
                __builder2.AddMarkupContent(16, "<span class=\"demo-swatch-label\" b-bogj2ghw93>With title</span>\r\n                    ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.DatePickers.MonthYearPicker>(17);
                __builder2.AddAttribute(18, "Title", "Period");
                // TypeCheck only pins the argument to int at compile time. The value passed is the
                // current field, read each time the tree is built.
                __builder2.AddAttribute(19, "SelectedMonth", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._month));
                __builder2.AddAttribute(20, "SelectedYear", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._year));
                // Passing this as the receiver makes the callback trigger a re-render of this
                // component after the assignment. Without it, the picker would keep getting the
                // old SelectedMonth until something else re-rendered the page.
                __builder2.AddAttribute(21, "OnMonthSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (m) => this._month = m)));
                // Same round trip for the year: the lambda stores the selection in _year, and the
                // next render feeds it back as SelectedYear.
                __builder2.AddAttribute(22, "OnYearSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (y) => this._year = y)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(23, "\r\n\r\n                ");
                __builder2.OpenElement(24, "article");
                __builder2.AddAttribute(25, "class", "demo-swatch demo-swatch-wide");
                __builder2.AddAttribute(26, "b-bogj2ghw93");
                __builder2.AddMarkupContent(27, "<span class=\"demo-swatch-label\" b-bogj2ghw93>Without title</span>\r\n                    ");
                // No Title attribute is added, so the picker falls back to whatever it does by
                // default; this is the case the swatch label describes.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.DatePickers.MonthYearPicker>(28);
                __builder2.AddAttribute(29, "SelectedMonth", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._month2));
                __builder2.AddAttribute(30, "SelectedYear", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._year2));
                // Bound to _month2 and _year2, so selections here never overwrite the first
                // picker's fields.
                __builder2.AddAttribute(31, "OnMonthSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (m) => this._month2 = m)));
                __builder2.AddAttribute(32, "OnYearSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (y) => this._year2 = y)));
                __builder2.CloseComponent();
                // Closes the article, then the demo-stack div, then the demo-section div. The
                // order mirrors the opens above.
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at sequence 0, ending the tree.
            __builder.CloseComponent();
        }
    }
}
