#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// Keeps the two selections in private fields that live as long as this component instance;
    /// they reset to their initial values only when the component is created again.
    /// </summary>
    public class RadioEnumShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "radio-enum");
            __builder.AddComponentParameter(2, "Title", "RadioEnum");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Radio group generated from an enum type");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span></span></div>\r\n            ");
                // The generic argument is the nested DemoSize type, so the choices the group
                // offers come from that enum and not from a list passed in.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.RadioEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.RadioEnumShowcase.DemoSize>>(9);
                // SelectedItem sends the current field value down; without the matching callback
                // below, a click would not be stored here and the next render would send back the
                // old value.
                __builder2.AddComponentParameter(10, "SelectedItem", 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
                       _value

#line default
#line hidden
#nullable disable
                );
                // The lambda assigns the value it receives to _value, and the receiver this makes
                // the renderer re-render this component after the callback, so the readout below
                // shows the new choice.
                __builder2.AddComponentParameter(11, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.RadioEnumShowcase.DemoSize>(this, 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
                                                                                               v => _value = v

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n            ");
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "mt-2");
                __builder2.AddContent(15, "Selected: ");
                // Writing the enum as content renders its name as text, such as "Medium" for the
                // starting value.
                __builder2.AddContent(16, 
#nullable restore
#line 13 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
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
                __builder2.AddMarkupContent(20, "<div class=\"demo-section-header\"><h3>Inline</h3>\r\n                <span></span></div>\r\n            ");
                // The second group is bound to _value2, not _value, so picking a size here leaves
                // the first group and its readout unchanged; it has no readout of its own.
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.RadioEnum<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.RadioEnumShowcase.DemoSize>>(21);
                __builder2.AddComponentParameter(22, "SelectedItem", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
                       _value2

#line default
#line hidden
#nullable disable
                );
                // Inline is the only parameter that differs from the first instance apart from the
                // bound field.
                __builder2.AddComponentParameter(23, "Inline", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
                                             true

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(24, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.RadioEnumShowcase.DemoSize>(this, 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
                                                                                                v => _value2 = v

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 23 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioEnumShowcase.razor"
 
    /// <summary>
    /// Starts at Medium, so the first group opens with the middle option selected.
    /// </summary>
    private DemoSize _value = DemoSize.Medium;
    /// <summary>
    /// Starts at Small, so the two groups open with different selections, which shows that they are
    /// independent.
    /// </summary>
    private DemoSize _value2 = DemoSize.Small;
    /// <summary>
    /// Nested and public so it can serve as the generic argument of the RadioEnum component; its
    /// three members, in order Small, Medium and Large, are the options both groups display.
    /// </summary>
    public enum DemoSize { Small, Medium, Large }

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
