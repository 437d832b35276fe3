/*
 * Renders two enum-driven dropdowns over the nested DemoPlan enum. The first is bound two-way to
 * the nullable _value and has a Selected echo line. The second is fixed at DemoPlan.Pro and
 * disabled. The bound dropdown writes the chosen member into _value through ValueChanged; the
 * receiver is this component, so it re-renders and both the dropdown's Value and the echo line
 * follow. The disabled dropdown gets a constant on every render and has no callback, so nothing it
 * does reaches _value.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>DropdownEnum&lt;TEnum&gt;</c>.
/// </summary>
public class DropdownEnumShowcase : ComponentBase
{
    /// <summary>Demo enum.</summary>
    public enum DemoPlan { Free, Starter, Pro, Enterprise }

    /// <summary>
    /// Nullable so the dropdown can hold no choice; starts at Starter, which the echo line prints
    /// by its member name.
    /// </summary>
    private DemoPlan? _value = DemoPlan.Starter;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "dropdown-enum");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "DropdownEnum");
        __builder.AddAttribute(3, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(4, "Custom-styled dropdown populated from enum values");
        }));
        __builder.AddAttribute(5, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span></span></div>\r\n            ");
            // The generic argument is DemoPlan itself, while Value and ValueChanged are typed
            // DemoPlan?, so the bound field must stay nullable to match.
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(9);
            __builder2.AddComponentParameter(10, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(this._value));
            // The lambda is the only place _value changes; the trailing _value argument only
            // serves to infer the callback's type.
            __builder2.AddComponentParameter(11, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Nullable<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(this, (__value) => _value = __value, _value))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(12, "\r\n            ");
            __builder2.OpenElement(13, "div");
            __builder2.AddAttribute(14, "class", "mt-2");
            __builder2.AddContent(15, "Selected: ");
            // Goes through the object overload, so the member name is printed, for example Starter
            // at first; a null value prints nothing after the label.
            __builder2.AddContent(16, _value);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(17, "\r\n\r\n        ");
            __builder2.OpenElement(18, "div");
            __builder2.AddAttribute(19, "class", "demo-section");
            __builder2.AddMarkupContent(20, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(21);
            // A literal that is not linked to _value, so the disabled dropdown shows Pro whatever
            // is chosen in the first dropdown.
            __builder2.AddComponentParameter(22, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.DropdownEnumShowcase.DemoPlan>>(DemoPlan.Pro));
            __builder2.AddComponentParameter(23, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
