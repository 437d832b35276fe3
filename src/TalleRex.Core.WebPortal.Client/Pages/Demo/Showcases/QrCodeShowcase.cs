#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Has no parameters or state of its own; every input it passes to QrCode is a constant.
    /// </summary>
    public class QrCodeShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Follows the same open, set parameters, close pattern as the other showcases, with fixed
        /// sequence numbers so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "qr-code");
            __builder.AddComponentParameter(2, "Title", "QrCode");
            __builder.AddComponentParameter(3, "IsWip", 
#nullable restore
#line 3 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
              true

#line default
#line hidden
#nullable disable
            );
            // The subtitle states that the component produces a base64 PNG from a string; this
            // class only supplies the string and does no encoding itself.
            __builder.AddAttribute(4, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Renders a base64 PNG QR code from a string value");
            }
            ));
            __builder.AddAttribute(6, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Value=\"...\" — uses the default 300×300 size</span></div>\r\n            ");
                // The first instance sets Value and nothing else, so Width and Height take
                // whatever defaults QrCode defines; the header text describes that default as
                // 300×300.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.QrCode>(10);
                __builder2.AddComponentParameter(11, "Value", 
#nullable restore
#line 10 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
                                "https://portal.example"

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(12, "\r\n\r\n        ");
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "demo-section");
                __builder2.AddMarkupContent(15, "<div class=\"demo-section-header\"><h3>Small</h3>\r\n                <span>Width / Height in px</span></div>\r\n            ");
                // The second instance sets Width and Height to the same int, 160, which keeps the
                // rendered code square.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.QrCode>(16);
                __builder2.AddComponentParameter(17, "Value", 
#nullable restore
#line 17 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
                                "otpauth://totp/Demo:user?secret=ABC123"

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(18, "Width", 
#nullable restore
#line 17 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
                                                                     160

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(19, "Height", 
#nullable restore
#line 17 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
                                                                                     160

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(20, "\r\n\r\n        ");
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "demo-section");
                __builder2.AddMarkupContent(23, "<div class=\"demo-section-header\"><h3>Empty value</h3>\r\n                <span>Value=null — placeholder upload-style box</span></div>\r\n            ");
                // Passing null on purpose shows how QrCode handles an empty value; the header
                // describes the result as a placeholder box, and this class adds no null check of
                // its own.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.QrCode>(24);
                __builder2.AddComponentParameter(25, "Value", 
#nullable restore
#line 24 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
                                null

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            // Closes the root ShowcaseSection; nothing is rendered after it.
            __builder.CloseComponent();
#nullable restore
#line 28 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/QrCodeShowcase.razor"
 
    
#line default
#line hidden
#nullable disable
        }
    }
}
#pragma warning restore 1591
