/*
 * Shows OptionalPanel driven live by a Switch. Both read the single _showPanel field. The Switch
 * writes it through its ValueChanged callback, and the OptionalPanel receives it as ShowPanel on
 * the re-render that follows, so flipping the switch changes how the same paragraph is presented.
 * The surrounding ShowcaseSection is flagged with IsWip.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class OptionalPanelShowcase : ComponentBase {
    /// <summary>
    /// Shared state for the switch and the panel. Starting at true means ShowPanel is true on first
    /// render.
    /// </summary>
    private bool _showPanel = true;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
        __builder.AddComponentParameter(1, "Id", "optional-panel");
        __builder.AddComponentParameter(2, "Title", "OptionalPanel");
        __builder.AddComponentParameter(3, "IsWip", true);
        __builder.AddAttribute(4, "Subtitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddMarkupContent(5, "Wraps content in a Panel only when ShowPanel=\"true\" \u2014 otherwise renders ChildContent directly");
        }
        ));
        __builder.AddAttribute(6, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "demo-section");
            __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Toggle</h3>\r\n                <span>ShowPanel binds to the switch below</span></div>\r\n            ");
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "switch-row mb-3");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Switch>(12);
            __builder2.AddComponentParameter(13, "Value", _showPanel);
            // Storing the new value here and re-rendering this component is how the change reaches
            // the OptionalPanel below. Without this callback, ShowPanel would keep its initial
            // value.
            __builder2.AddComponentParameter(14, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _showPanel = __value, _showPanel)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(15, "\r\n                ");
            __builder2.AddMarkupContent(16, "<span>Wrap in Panel</span>");
            __builder2.CloseElement();
            __builder2.AddMarkupContent(17, "\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.OptionalPanel>(18);
            // This is the same field the switch shows as Value, so after any render the switch
            // position and ShowPanel agree.
            __builder2.AddComponentParameter(19, "ShowPanel", _showPanel);
            __builder2.AddComponentParameter(20, "Title", "Wrapped");
            __builder2.AddComponentParameter(21, "IconClass", "fas fa-box");
            // The ChildContent fragment is passed whether ShowPanel is true or false; only the
            // ShowPanel value differs between the two states.
            __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddMarkupContent(23, "<p class=\"m-0\">Toggle the switch to see the panel appear / disappear.</p>");
            }
            ));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }
}
