/*
 * Demonstrates the SpinnerWrapper component by building a ShowcaseSection whose body holds a
 * Switch and a SpinnerWrapper that share the single field _loading. The Switch writes _loading
 * through its ValueChanged callback. Because that callback targets this component, the showcase
 * re-renders and passes the new value to SpinnerWrapper as IsLoading. The ChildContent fragment is
 * handed to SpinnerWrapper on every render, and whether it is shown is left to that component.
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
public class SpinnerWrapperShowcase : ComponentBase
    {
        /// <summary>
        /// Starts false, so the first render passes IsLoading=false along with the loaded-content
        /// card.
        /// </summary>
        private bool _loading = false;

        /// <summary>
        /// The integer passed to each builder call is a fixed sequence number that Blazor uses to
        /// match frames between renders. These numbers should stay literal constants in source
        /// order, so a new call needs its own unused number rather than a computed one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<ShowcaseSection>(0);
            __builder.AddComponentParameter(1, "Id", "spinner-wrapper");
            __builder.AddComponentParameter(2, "Title", "SpinnerWrapper");
            __builder.AddComponentParameter(3, "IsWip", true);
            __builder.AddAttribute(4, "Subtitle", (RenderFragment)((__builder2) => {
                __builder2.AddContent(5, "Renders a Spinner while IsLoading=\"true\", otherwise renders ChildContent");
            }
            ));
            __builder.AddAttribute(6, "Body", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(7, "div");
                __builder2.AddAttribute(8, "class", "demo-section");
                __builder2.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Toggle</h3>\r\n                <span>IsLoading binds to the switch below</span></div>\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "switch-row mb-3");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Switch>(12);
                __builder2.AddComponentParameter(13, "Value", _loading);
                // Creating the callback with this as its receiver makes a change from the Switch
                // both assign _loading and trigger a re-render of this showcase, which is what
                // updates IsLoading below.
                __builder2.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => _loading = __value));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(15, "\r\n                ");
                __builder2.AddMarkupContent(16, "<span>IsLoading</span>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(17, "\r\n            ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(18);
                // Read from _loading at render time, so SpinnerWrapper only sees a new value after
                // the callback above has caused a new render.
                __builder2.AddComponentParameter(19, "IsLoading", _loading);
                __builder2.AddComponentParameter(20, "CustomLabel", "Loading data...");
                __builder2.AddAttribute(21, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(22, "<div class=\"demo-content-card\"><strong>Loaded content</strong><br>\r\n                    <span>This block is shown only when IsLoading is false.</span></div>");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
