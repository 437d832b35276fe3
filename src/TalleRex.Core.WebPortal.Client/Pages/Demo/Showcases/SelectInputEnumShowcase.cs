#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Holds a single field for the bound example; the disabled example reads a constant.
    /// </summary>
    public class SelectInputEnumShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "select-input-enum");
            __builder.AddComponentParameter(2, "Title", "SelectInputEnum");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The subtitle is added as raw markup, not as encoded text, unlike the plain-text
                // subtitles of the other showcases.
                __builder2.AddMarkupContent(4, "Enum-bound selector — now backed by DropdownEnum");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span></span></div>\r\n            ");
                // The generic argument is the nested DemoPriority enum, so the four enum members
                // are the options.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SelectInputEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.SelectInputEnumShowcase.DemoPriority>>(9);
                __builder2.AddComponentParameter(10, "Value", 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
                   _value

#line default
#line hidden
#nullable disable
                );
                // The callback type is the nullable DemoPriority?, matching _value, so a null
                // coming back from the component is stored as is; passing _value as the last
                // argument gives the helper the current value so it can infer that type.
                __builder2.AddComponentParameter(11, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.SelectInputEnumShowcase.DemoPriority?>(this, 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
                                                                                                        __value => _value = __value, _value));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n            ");
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "mt-2");
                __builder2.AddContent(15, "Selected: ");
                // The readout renders the enum name, such as "Normal" at start, and renders
                // nothing after "Selected: " once _value is null.
                __builder2.AddContent(16, 
#nullable restore
#line 13 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
                               _value

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(17, "\r\n\r\n        ");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "demo-section");
                __builder2.AddMarkupContent(20, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SelectInputEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.SelectInputEnumShowcase.DemoPriority>>(21);
                // The literal High is passed anew on each render, so even if the control raised a
                // change it would be shown as High again.
                __builder2.AddComponentParameter(22, "Value", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
                   DemoPriority.High

#line default
#line hidden
#nullable disable
                );
                // Disabled is passed as true, and no ValueChanged callback is supplied for this
                // instance.
                __builder2.AddComponentParameter(23, "Disabled", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
                                                        true

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 23 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/SelectInputEnumShowcase.razor"
 
    /// <summary>
    /// Nullable so the bound control can store "no selection"; it starts at Normal, the second of
    /// the four members.
    /// </summary>
    private DemoPriority? _value = DemoPriority.Normal;
    /// <summary>
    /// Nested and public so it can serve as the generic argument of the SelectInputEnum component;
    /// its member order Low, Normal, High, Critical sets their order wherever the enum's values are
    /// listed in declared order.
    /// </summary>
    public enum DemoPriority { Low, Normal, High, Critical }

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
