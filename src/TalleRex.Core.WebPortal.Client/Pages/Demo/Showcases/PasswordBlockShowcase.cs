/*
 * Renders three PasswordBlock instances inside a ShowcaseSection: a default one, one with length
 * and character-class limits, and one disabled. Each is two-way bound to its own string field
 * through Value and ValueChanged. When the block reports a new value, the inferred callback stores
 * it and this component re-renders, passing the stored string back as Value. The three fields are
 * never shared, so typing in one block leaves the others unchanged.
 */
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    public class PasswordBlockShowcase : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Each block's text starts as an empty string rather than null, so the first Value passed
        /// down is a real string.
        /// </summary>
        private string _pwd1 = string.Empty;
        /// <summary>
        /// The field for the block with validation limits. It holds whatever the block reports,
        /// whether or not the limits are met.
        /// </summary>
        private string _pwd2 = string.Empty;
        /// <summary>
        /// The field for the disabled block. It stays empty unless the block reports a change.
        /// </summary>
        private string _pwd3 = string.Empty;

        /// <summary>
        /// Builds three demo-section divs in order, each a static header followed by one
        /// PasswordBlock. Each section is closed before the next opens.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases.ShowcaseSection>(0);
            __builder.AddAttribute(1, "Id", "password-block");
            __builder.AddAttribute(2, "Title", "PasswordBlock");
            __builder.AddAttribute(3, "Subtitle", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The subtitle is inserted as raw markup rather than as text content.
                __builder2.AddMarkupContent(4, "Stock PasswordBlock component preview. WIP — to be redesigned.");
            }
            ));
            __builder.AddAttribute(5, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "demo-section");
                // This is the CSS isolation scope marker, repeated on every element and in each
                // markup string so the page's scoped styles reach them.
                __builder2.AddAttribute(8, "b-4ghjscml7t");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\" b-4ghjscml7t><h3 b-4ghjscml7t>Default</h3>\r\n                <span b-4ghjscml7t>Two synced password fields with confirmation</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(10);
                __builder2.AddAttribute(11, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this._pwd1));
                // CreateInferredEventCallback pairs the setter with the current _pwd1 so the
                // callback is typed as string. The setter assigns the value and this component
                // re-renders, so Value and ValueChanged together form a round trip.
                __builder2.AddAttribute(12, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this._pwd1 = __value, this._pwd1)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(13, "\r\n\r\n        ");
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "demo-section");
                __builder2.AddAttribute(16, "b-4ghjscml7t");
                __builder2.AddMarkupContent(17, "<div class=\"demo-section-header\" b-4ghjscml7t><h3 b-4ghjscml7t>With validation rules</h3>\r\n                <span b-4ghjscml7t>MinLength=8, MinNumbers=1, MinUpperCase=1, MinSymbols=1</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(18);
                // The limits are passed as nullable ints. These five attributes set only the
                // second block; the other two pass no limits.
                __builder2.AddAttribute(19, "MinLength", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(8));
                __builder2.AddAttribute(20, "MaxLength", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(64));
                __builder2.AddAttribute(21, "MinNumbers", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(1));
                __builder2.AddAttribute(22, "MinUpperCase", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(1));
                __builder2.AddAttribute(23, "MinSymbols", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Int32>>(1));
                // Value and ValueChanged follow the limits but still point at _pwd2, so this
                // block's text is kept apart from the default block's.
                __builder2.AddAttribute(24, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this._pwd2));
                __builder2.AddAttribute(25, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this._pwd2 = __value, this._pwd2)));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(26, "\r\n\r\n        ");
                __builder2.OpenElement(27, "div");
                __builder2.AddAttribute(28, "class", "demo-section");
                __builder2.AddAttribute(29, "b-4ghjscml7t");
                __builder2.AddMarkupContent(30, "<div class=\"demo-section-header\" b-4ghjscml7t><h3 b-4ghjscml7t>Disabled</h3>\r\n                <span b-4ghjscml7t>Disabled=\"true\"</span></div>\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(31);
                // Disabled is set, yet Value and ValueChanged stay wired, so _pwd3 still receives
                // any value the block reports.
                __builder2.AddAttribute(32, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddAttribute(33, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this._pwd3));
                __builder2.AddAttribute(34, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => this._pwd3 = __value, this._pwd3)));
                __builder2.CloseComponent();
                // Closes the last demo-section div. Unlike the sections before it, no whitespace
                // markup follows because nothing comes after it.
                __builder2.CloseElement();
            }
            ));
            // Closes the ShowcaseSection opened at sequence 0, balancing the outermost frame.
            __builder.CloseComponent();
        }
    }
}
