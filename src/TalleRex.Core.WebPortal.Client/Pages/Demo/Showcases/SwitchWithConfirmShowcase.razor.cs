/*
 * Demonstrates SwitchWithConfirm bound two-way to the field _value, with a label that prints the
 * value this showcase currently holds. ConfirmationTarget supplies the text that the section
 * header describes as used in the prompt. _value changes, and the showcase re-renders, only when
 * the component raises ValueChanged, so the label shows the last value reported and no
 * intermediate state.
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
public class SwitchWithConfirmShowcase : ComponentBase
    {
        /// <summary>
        /// Starts false, so the first render passes Value=false and the label reads "Current:
        /// False".
        /// </summary>
        private bool _value = false;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "switch-with-confirm");
            __builder.AddComponentParameter(2, "Title", "SwitchWithConfirm");
            __builder.AddAttribute(3, "Subtitle", (RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Switch that requires user confirmation before changing state");
            }
            ));
            __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Pass ConfirmationTarget for the prompt text</span></div>\r\n            ");
                __builder2.OpenElement(9, "div");
                __builder2.AddAttribute(10, "class", "switch-row");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.SwitchWithConfirm>(11);
                // Passed as a plain string; how it is worded into the prompt is decided inside
                // SwitchWithConfirm.
                __builder2.AddComponentParameter(12, "ConfirmationTarget", "this feature");
                __builder2.AddComponentParameter(13, "Value", _value);
                // The handler only assigns the reported value. Any confirmation has to happen
                // inside SwitchWithConfirm before it invokes this callback, since nothing here
                // checks for it.
                __builder2.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => _value = __value));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(15, "\r\n                ");
                __builder2.OpenElement(16, "span");
                __builder2.AddAttribute(17, "class", "switch-row-label");
                __builder2.AddContent(18, "Current: ");
                // Reads _value at render time, so the label matches whatever ValueChanged last
                // delivered.
                __builder2.AddContent(19, _value);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
