/*
 * Renders four Pager instances inside a ShowcaseSection, each fed a fixed PageSize and
 * RecordsCount to show a different range of pages: few, many, one and none. Only the first two
 * keep a page index in a field, and their PageIndexChanged callbacks write the new index back.
 * Because the callbacks are created with this component as receiver, the component re-renders and
 * passes the updated index down as PageIndex. The last two pass a literal index of 0 and discard
 * every change, so they always show the same page.
 */
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class PagerShowcase : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Starts the many-pages example away from the start, so truncation on both sides of the
        /// current page can show on first render.
        /// </summary>
        private int _pageIndexMany = 7;
        /// <summary>
        /// Left at the int default of 0, so the few-pages example starts at the same index the
        /// literal examples use.
        /// </summary>
        private int _pageIndexFew;

        /// <summary>
        /// Builds four demo-section divs in order, each holding a static header and one Pager.
        /// Every element that is opened is closed before the next section starts.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddAttribute(1, "Id", "pager");
            __builder.AddAttribute(2, "Title", "Pager");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Page navigation control with first/last shortcuts and ellipses");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                // This is the CSS isolation scope marker, repeated on each element and in each
                // markup string so the page's scoped styles reach them all.
                __builder2.AddAttribute(8, "b-xwbdi2ac25");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\" b-xwbdi2ac25><h3 b-xwbdi2ac25>Few pages</h3>\r\n                <span b-xwbdi2ac25>All page numbers fit — no ellipses are shown</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Pager>(10);
                // 35 records at 10 per page is three full pages plus 5 left over, a count small
                // enough that the header promises no ellipses.
                __builder2.AddAttribute(11, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(10));
                __builder2.AddAttribute(12, "RecordsCount", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(35));
                __builder2.AddAttribute(13, "PageIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._pageIndexFew));
                // The lambda stores the reported index, and the receiver argument makes this
                // component re-render. The Pager then sees the new PageIndex; without the
                // write-back it would keep receiving the old one.
                __builder2.AddAttribute(14, "PageIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (i) => this._pageIndexFew = i)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(15, "\r\n\r\n        ");
                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "class", "demo-section");
                __builder2.AddAttribute(18, "b-xwbdi2ac25");
                __builder2.AddMarkupContent(19, "<div class=\"demo-section-header\" b-xwbdi2ac25><h3 b-xwbdi2ac25>Many pages</h3>\r\n                <span b-xwbdi2ac25>Truncates middle range with ellipses; first/last always visible</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Pager>(20);
                __builder2.AddAttribute(21, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(10));
                // 500 records at 10 per page divides evenly into 50 pages, which, with the
                // starting index of 7, drives the truncated middle range the header describes.
                __builder2.AddAttribute(22, "RecordsCount", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(500));
                __builder2.AddAttribute(23, "PageIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this._pageIndexMany));
                __builder2.AddAttribute(24, "PageIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (i) => this._pageIndexMany = i)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(25, "\r\n\r\n        ");
                __builder2.OpenElement(26, "div");
                __builder2.AddAttribute(27, "class", "demo-section");
                __builder2.AddAttribute(28, "b-xwbdi2ac25");
                __builder2.AddMarkupContent(29, "<div class=\"demo-section-header\" b-xwbdi2ac25><h3 b-xwbdi2ac25>Single page</h3>\r\n                <span b-xwbdi2ac25>Navigation buttons hide when only one page exists; entry counter still shown</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Pager>(30);
                // 12 records with a page size of 20 fit on one page with room to spare, which is
                // the single-page case.
                __builder2.AddAttribute(31, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(20));
                __builder2.AddAttribute(32, "RecordsCount", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                __builder2.AddAttribute(33, "PageIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                // The discard lambda ignores every reported index, and PageIndex is the literal 0,
                // so each render puts this pager back at index 0.
                __builder2.AddAttribute(34, "PageIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (System.Int32 _) => { })));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(35, "\r\n\r\n        ");
                __builder2.OpenElement(36, "div");
                __builder2.AddAttribute(37, "class", "demo-section");
                __builder2.AddAttribute(38, "b-xwbdi2ac25");
                __builder2.AddMarkupContent(39, "<div class=\"demo-section-header\" b-xwbdi2ac25><h3 b-xwbdi2ac25>Empty</h3>\r\n                <span b-xwbdi2ac25>RecordsCount=\"0\" — counter renders but navigation is hidden</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Pager>(40);
                __builder2.AddAttribute(41, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(10));
                // Zero records exercises the empty case. PageIndex is still 0, and changes are
                // discarded as in the single-page example.
                __builder2.AddAttribute(42, "RecordsCount", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                __builder2.AddAttribute(43, "PageIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(0));
                __builder2.AddAttribute(44, "PageIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, (System.Int32 _) => { })));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at sequence 0, balancing the outermost frame.
            __builder.CloseComponent();
        }
    }
}
