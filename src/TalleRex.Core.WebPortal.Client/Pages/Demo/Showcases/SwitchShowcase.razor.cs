/*
 * Demonstrates the Switch component bound two-way to the field _value and shows the current value
 * next to it. The Switch gets Value from the field, and ValueChanged writes back into it. Because
 * the callback targets this component, the showcase re-renders and the label text follows the
 * toggle.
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
public class SwitchShowcase : ComponentBase
    {
        /// <summary>
        /// Starts true, so the first render passes Value=true and the label reads "Current: True".
        /// </summary>
        bool _value = true;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "switch");
            __builder.AddComponentParameter(2, "Title", "Switch");
            __builder.AddAttribute(3, "Subtitle", (RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Radzen-based on/off toggle");
            }
            ));
            __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Bind via @bind-Value</span></div>\r\n            ");
                __builder2.OpenElement(9, "div");
                __builder2.AddAttribute(10, "class", "switch-row");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Switch>(11);
                __builder2.AddComponentParameter(12, "Value", _value);
                // This Value and ValueChanged pair is the two-way binding the section header
                // refers to: Value carries the field in, and ValueChanged sets the field on each
                // change and then re-renders.
                __builder2.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => _value = __value));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(14, "\r\n                ");
                __builder2.OpenElement(15, "span");
                __builder2.AddAttribute(16, "class", "switch-row-label");
                __builder2.AddContent(17, "Current: ");
                // The bool is rendered through its ToString, so the text reads True or False with
                // a capital letter.
                __builder2.AddContent(18, _value);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
