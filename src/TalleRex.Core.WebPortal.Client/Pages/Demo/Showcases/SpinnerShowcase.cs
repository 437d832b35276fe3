#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Has no fields or parameters, so it renders the same tree every time.
    /// </summary>
    public class SpinnerShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Each block opens two elements, the demo-section and the demo-button-row inside it, so
        /// each block ends with two CloseElement calls; dropping one would leave the next block
        /// nested inside the previous one.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "spinner");
            __builder.AddComponentParameter(2, "Title", "Spinner");
            __builder.AddComponentParameter(3, "IsWip", 
#nullable restore
#line 3 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SpinnerShowcase.razor"
              true

#line default
#line hidden
#nullable disable
            );
            __builder.AddAttribute(4, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Inline spinning icon with optional label");
            }
            ));
            __builder.AddAttribute(6, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Just the spinner</span></div>\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "demo-button-row");
                // Opened and closed at once with no parameters, so every Spinner setting takes its
                // default.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(12);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(13, "\r\n\r\n        ");
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "demo-section");
                __builder2.AddMarkupContent(16, "<div class=\"demo-section-header\"><h3>With label</h3>\r\n                <span>DisplayLabel=\"true\" — uses localized \"Loading...\"</span></div>\r\n            ");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "demo-button-row");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(19);
                // DisplayLabel true with no CustomLabel; the header text says the label then falls
                // back to a localized "Loading..." string, which Spinner supplies itself and this
                // class does not.
                __builder2.AddComponentParameter(20, "DisplayLabel", 
#nullable restore
#line 15 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SpinnerShowcase.razor"
                                       true

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(21, "\r\n\r\n        ");
                __builder2.OpenElement(22, "div");
                __builder2.AddAttribute(23, "class", "demo-section");
                __builder2.AddMarkupContent(24, "<div class=\"demo-section-header\"><h3>Custom label</h3>\r\n                <span>CustomLabel=\"...\"</span></div>\r\n            ");
                __builder2.OpenElement(25, "div");
                __builder2.AddAttribute(26, "class", "demo-button-row");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(27);
                // CustomLabel is passed as a plain string; DisplayLabel is not set on this
                // instance.
                __builder2.AddComponentParameter(28, "CustomLabel", "Saving changes...");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(29, "\r\n\r\n        ");
                __builder2.OpenElement(30, "div");
                __builder2.AddAttribute(31, "class", "demo-section");
                // The header names the three IconClass values that the spinners below use, fa-1x,
                // fa-2x and fa-3x.
                __builder2.AddMarkupContent(32, "<div class=\"demo-section-header\"><h3>Sizes</h3>\r\n                <span>IconClass — \"fa-1x\", \"fa-2x\", \"fa-3x\"</span></div>\r\n            ");
                __builder2.OpenElement(33, "div");
                __builder2.AddAttribute(34, "class", "demo-button-row");
                // The three sized spinners sit in one row, with only whitespace markup between
                // them, so they can be compared side by side.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(35);
                // IconClass takes a class name string that is passed through as-is; the three
                // instances use fa-1x, fa-2x and fa-3x in rising order.
                __builder2.AddComponentParameter(36, "IconClass", "fa-1x");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n                ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(38);
                __builder2.AddComponentParameter(39, "IconClass", "fa-2x");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(40, "\r\n                ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Spinner>(41);
                __builder2.AddComponentParameter(42, "IconClass", "fa-3x");
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Closes the root ShowcaseSection; the four blocks reach it only through the Body
            // fragment.
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
