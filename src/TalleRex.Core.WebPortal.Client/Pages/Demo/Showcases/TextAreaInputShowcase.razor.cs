/*
 * Demonstrates TextAreaInput in two setups: an editable one bound two-way to _text with a live
 * character count, and a disabled one given a fixed string. The editable input's ValueChanged
 * writes into _text and re-renders this showcase, which recomputes the count shown below it. The
 * disabled input is given no callback, so it is not tied to any field here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
public class TextAreaInputShowcase : ComponentBase
    {
        /// <summary>
        /// The \n counts as one character, so the starting text has a length of 11: five letters,
        /// the newline, then five letters.
        /// </summary>
        private string _text = "Hello\nWorld";

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "text-area-input");
            __builder.AddComponentParameter(2, "Title", "TextAreaInput");
            __builder.AddAttribute(3, "Subtitle", (RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Multi-line text input");
            }
            ));
            __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Rows=\"4\"</span></div>\r\n            ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(9);
                __builder2.AddComponentParameter(10, "Rows", 4);
                __builder2.AddComponentParameter(11, "Placeholder", "Type something...");
                __builder2.AddComponentParameter(12, "Value", _text);
                // Creating the callback with this as its receiver assigns the new text and
                // re-renders the showcase. How often it fires while the user types depends on
                // TextAreaInput.
                __builder2.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => _text = __value));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n            ");
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "mt-2");
                __builder2.AddContent(17, "Length: ");
                // Guards against a null value arriving from the callback: ?. yields null and ??
                // turns it into 0, so the count shows 0 instead of throwing.
                __builder2.AddContent(18, _text?.Length ?? 0);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(19, "\r\n\r\n        ");
                __builder2.OpenElement(20, "div");
                __builder2.AddAttribute(21, "class", "demo-section");
                __builder2.AddMarkupContent(22, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(23);
                // A literal value with no ValueChanged, so nothing here stores any change, and
                // every render passes the same text.
                __builder2.AddComponentParameter(24, "Value", "Read-only sample text");
                __builder2.AddComponentParameter(25, "Rows", 3);
                // Disabled is set only on this instance; the first input leaves it at the
                // component's own default.
                __builder2.AddComponentParameter(26, "Disabled", true);
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
