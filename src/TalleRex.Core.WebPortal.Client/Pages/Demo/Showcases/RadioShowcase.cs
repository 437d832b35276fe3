#pragma warning disable 1591

using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    /// <summary>
    /// The string generic argument is the key type of the Items dictionary, so the selected value
    /// is a key such as "medium", not its label.
    /// </summary>
    public class RadioShowcase : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "radio");
            __builder.AddComponentParameter(2, "Title", "Radio");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(4, "Radio group bound to IDictionary<TKey, string>");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default (stacked)</h3>\r\n                <span></span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<string>>(9);
                // Both instances receive the same _items instance, so adding an entry there
                // changes the options of both groups.
                __builder2.AddComponentParameter(10, "Items", 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                      _items

#line default
#line hidden
#nullable disable
                );
                // The selected key must be one of the dictionary keys to mark an option; the
                // starting value "medium" is one of them.
                __builder2.AddComponentParameter(11, "SelectedItem", 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                                       _selected

#line default
#line hidden
#nullable disable
                );
                // The callback writes the chosen key into _selected, and because this is the
                // receiver the component re-renders, so the readout below updates.
                __builder2.AddComponentParameter(12, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, 
#nullable restore
#line 12 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                                                                                    v => _selected = v

#line default
#line hidden
#nullable disable
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(13, "\r\n            ");
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "mt-2");
                __builder2.AddContent(16, "Selected: ");
                // The readout shows the stored key ("medium"), not the label "Medium", since
                // _selected holds keys.
                __builder2.AddContent(17, 
#nullable restore
#line 13 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                               _selected

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(18, "\r\n\r\n        ");
                __builder2.OpenElement(19, "div");
                __builder2.AddAttribute(20, "class", "demo-section");
                __builder2.AddMarkupContent(21, "<div class=\"demo-section-header\"><h3>Inline</h3>\r\n                <span>Inline=\"true\"</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Radio<string>>(22);
                __builder2.AddComponentParameter(23, "Items", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                      _items

#line default
#line hidden
#nullable disable
                );
                // The inline group is bound to _selected2, so its choice is separate from the
                // first group's.
                __builder2.AddComponentParameter(24, "SelectedItem", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                                       _selected2

#line default
#line hidden
#nullable disable
                );
                __builder2.AddComponentParameter(25, "Inline", 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                                                          true

#line default
#line hidden
#nullable disable
                );
                // This callback updates only _selected2; no readout shows it, so a change here is
                // visible only in the group itself.
                __builder2.AddComponentParameter(26, "SelectedItemChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, 
#nullable restore
#line 18 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
                                                                                    v => _selected2 = v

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
#line 23 "/app/TalleRex.Core.WebPortal.Client/Pages/Demo/Showcases/RadioShowcase.razor"
 
    /// <summary>
    /// Keys are the stored values and the entries are the visible labels; readonly stops the field
    /// from being reassigned, but the dictionary's contents can still change.
    /// </summary>
    private readonly Dictionary<string, string> _items = new()
    {
        { "small", "Small" },
        { "medium", "Medium" },
        { "large", "Large" }
    };
    /// <summary>
    /// Declared as a nullable string, so the field can hold "no selection"; it starts on the
    /// "medium" key.
    /// </summary>
    private string? _selected = "medium";
    /// <summary>
    /// Starts on "small", so the two groups open with different options marked.
    /// </summary>
    private string? _selected2 = "small";

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
