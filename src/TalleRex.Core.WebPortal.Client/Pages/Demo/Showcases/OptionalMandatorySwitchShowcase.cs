/*
 * Renders a demo of the OptionalMandatorySwitch component in three states: with its default
 * labels, with custom "Off"/"On" labels, and disabled. All of it is emitted inside a
 * ShowcaseSection, whose Subtitle and Body parameters each receive a render fragment built here.
 * The first two switches use two-way binding. Each passes its backing field as Value and a
 * ValueChanged callback that writes the new value back into that same field, so this component
 * re-renders and hands the updated value back to the switch. The disabled switch gets only a
 * constant Value and no callback.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class OptionalMandatorySwitchShowcase : ComponentBase {
    /// <summary>
    /// Backing state for the default-label switch. It starts false and is written only by that
    /// switch's ValueChanged callback.
    /// </summary>
    private bool _value1;
    /// <summary>
    /// Backing state for the custom-label switch. It starts true, so on first render this example
    /// sits on the opposite side from the first one.
    /// </summary>
    private bool _value2 = true;

    /// <summary>
    /// The integer passed to each builder call is a sequence number that Blazor uses to match
    /// frames between one render and the next. Each number must stay fixed for its call site, so
    /// renumbering changes how updates are diffed.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "optional-mandatory-switch");
        __builder.AddComponentParameter(2, "Title", "OptionalMandatorySwitch");
        __builder.AddAttribute(3, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(4, "Switch with \u201COptional / Mandatory\u201D labels on each side");
        }
        ));
        __builder.AddAttribute(5, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>Default localized labels</span></div>\r\n            ");
            __builder2.OpenElement(9, "div");
            __builder2.AddAttribute(10, "class", "switch-row");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.OptionalMandatorySwitch>(11);
            __builder2.AddComponentParameter(12, "Value", _value1);
            // The callback is created with this component as receiver, so after the lambda stores
            // the new value, this component re-renders and passes the stored _value1 back as Value
            // on the next pass.
            __builder2.AddComponentParameter(13, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _value1 = __value, _value1)));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(14, "\r\n\r\n        ");
            __builder2.OpenElement(15, "div");
            __builder2.AddAttribute(16, "class", "demo-section");
            __builder2.AddMarkupContent(17, "<div class=\"demo-section-header\"><h3>Custom labels</h3>\r\n                <span>OptionalText / MandatoryText</span></div>\r\n            ");
            __builder2.OpenElement(18, "div");
            __builder2.AddAttribute(19, "class", "switch-row");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.OptionalMandatorySwitch>(20);
            // OptionalText and MandatoryText replace the default labels; the first example omits
            // both and so shows whatever defaults the switch supplies.
            __builder2.AddComponentParameter(21, "OptionalText", "Off");
            __builder2.AddComponentParameter(22, "MandatoryText", "On");
            __builder2.AddComponentParameter(23, "Value", _value2);
            // Same binding pattern as the first switch, but it reads and writes _value2, so the
            // two examples change independently.
            __builder2.AddComponentParameter(24, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _value2 = __value, _value2)));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(25, "\r\n\r\n        ");
            __builder2.OpenElement(26, "div");
            __builder2.AddAttribute(27, "class", "demo-section");
            __builder2.AddMarkupContent(28, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
            __builder2.OpenElement(29, "div");
            __builder2.AddAttribute(30, "class", "switch-row");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.OptionalMandatorySwitch>(31);
            // No ValueChanged is passed here, so nothing can write a new value back and the switch
            // is always rendered with Value true.
            __builder2.AddComponentParameter(32, "Value", true);
            __builder2.AddComponentParameter(33, "Disabled", true);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
