/*
 * Renders the action bar for a user's Entra authentication methods, emitting a desktop layout and
 * a mobile layout on every render. Both layouts call the same four parent-supplied callbacks (add
 * method, re-register MFA, revoke MFA, refresh), so this component holds no state and performs no
 * work itself. The desktop layout shows four separate Button components. The mobile layout folds
 * them into one SplitButton: adding a method is its main action and the other three are menu
 * entries. Visible labels come from the injected localizer, looked up by key.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Button;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods
{
    /// <summary>
    /// Purely presentational: a parent must bind the four EventCallback parameters, or the matching
    /// clicks invoke nothing.
    /// </summary>
    public class EntraAuthActions : ComponentBase
    {
        /// <summary>
        /// Builds the markup by hand through the render tree builder; each integer is a fixed
        /// sequence number that Blazor's diffing uses to match nodes between renders, so numbers
        /// must stay constant per position and never be computed or reused across positions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Desktop container; its buttons sit directly inside it, and the element is closed
            // only after the fourth button.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "entra-auth-desktop");
            __builder.AddAttribute(2, "b-0q3tvin6tu");
            // Every desktop button passes the same Type and Style enum values, so changing one
            // button's look means editing its own cast rather than a shared setting.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(3);
            __builder.AddComponentParameter(4, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)(2)));
            // Forwards the parent's OnAddAuthMethod callback; if the parent left it unset, the
            // default EventCallback makes the click do nothing.
            __builder.AddComponentParameter(5, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(
this, OnAddAuthMethod)));
            __builder.AddComponentParameter(6, "Style", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(1)));
            // The icon is chosen only by this CSS class string; the same strings are repeated as
            // raw markup in the mobile menu, so a rename must be made in both places.
            __builder.AddComponentParameter(7, "IconClass", (object?)"brilalin-plus");
            // The label is a RenderFragment, so the localizer lookup runs again on every render of
            // the button rather than once.
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(9, L["AddAuthMethod"]);
            }
            ));
            __builder.CloseComponent();
            // Whitespace text between buttons is kept as real text nodes, which can affect spacing
            // between inline elements.
            __builder.AddMarkupContent(10, "\r\n    ");
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(11);
            __builder.AddComponentParameter(12, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)(2)));
            // Re-register and revoke use the same callbacks in the desktop buttons and in the
            // mobile menu entries, so both layouts trigger identical parent logic.
            __builder.AddComponentParameter(13, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(
this, OnReregisterMfa)));
            __builder.AddComponentParameter(14, "Style", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(1)));
            __builder.AddComponentParameter(15, "IconClass", (object?)"brilalin-lock");
            __builder.AddAttribute(16, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(17, L["ReregisterMfaAuthentication"]);
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(18, "\r\n    ");
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(19);
            __builder.AddComponentParameter(20, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)(2)));
            __builder.AddComponentParameter(21, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(
this, OnRevokeMfa)));
            __builder.AddComponentParameter(22, "Style", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(1)));
            __builder.AddComponentParameter(23, "IconClass", (object?)"brilalin-circle-cross");
            __builder.AddAttribute(24, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(25, L["RevokeMfaAuthentication"]);
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(26, "\r\n    ");
            // The refresh button is the only desktop button with no ChildContent, so it shows just
            // its icon; L["Refresh"] appears only in the mobile menu.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(27);
            __builder.AddComponentParameter(28, "Type", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType)(2)));
            __builder.AddComponentParameter(29, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(
this, OnRefresh)));
            __builder.AddComponentParameter(30, "Style", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(1)));
            __builder.AddComponentParameter(31, "IconClass", (object?)"brilalin-refresh");
            // Extra Class lets this icon-only button be styled apart from the three labelled ones.
            __builder.AddComponentParameter(32, "Class", (object?)"entra-auth-refresh");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(33, "\r\n\r\n\r\n");
            // Mobile container, emitted alongside the desktop one on every render; this method
            // never chooses between them, so both exist in the DOM.
            __builder.OpenElement(34, "div");
            __builder.AddAttribute(35, "class", "entra-auth-mobile");
            __builder.AddAttribute(36, "b-0q3tvin6tu");
            // The SplitButton gets only a Style and no Type parameter, unlike the desktop buttons.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.SplitButton>(37);
            __builder.AddComponentParameter(38, "Style", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>((global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle)(1)));
            // The main part of the split button triggers the same add action as the first desktop
            // button.
            __builder.AddComponentParameter(39, "OnMainClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(
this, OnAddAuthMethod)));
            __builder.AddComponentParameter(40, "IconClass", (object?)"brilalin-plus");
            __builder.AddAttribute(41, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.AddContent(42, L["AddAuthMethod"]);
            }
            ));
            // Menu entries are plain divs with onclick handlers rather than Button components, so
            // they take no Type or Style and rely on the actions-option class for their look.
            __builder.AddAttribute(43, "MenuContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(44, "div");
                __builder2.AddAttribute(45, "class", "actions-option");
                // The parent callback is wrapped as a MouseEventArgs callback to fit the DOM
                // event; the mouse arguments are not passed on to the parent.
                __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(46, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnReregisterMfa));
                __builder2.AddAttribute(47, "b-0q3tvin6tu");
                // The icon is written as literal markup, so the class name here is not checked
                // against the desktop IconClass value.
                __builder2.AddMarkupContent(48, "<i class=\"brilalin-lock\" b-0q3tvin6tu></i>\r\n                ");
                __builder2.AddContent(49, L["ReregisterMfaAuthentication"]);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(50, "\r\n            ");
                __builder2.OpenElement(51, "div");
                __builder2.AddAttribute(52, "class", "actions-option");
                __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(53, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnRevokeMfa));
                __builder2.AddAttribute(54, "b-0q3tvin6tu");
                __builder2.AddMarkupContent(55, "<i class=\"brilalin-circle-cross\" b-0q3tvin6tu></i>\r\n                ");
                __builder2.AddContent(56, L["RevokeMfaAuthentication"]);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n            ");
                __builder2.OpenElement(58, "div");
                __builder2.AddAttribute(59, "class", "actions-option");
                // Refresh is the third menu entry, giving the mobile menu the same three secondary
                // actions as desktop buttons two to four.
                __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(60, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnRefresh));
                __builder2.AddAttribute(61, "b-0q3tvin6tu");
                __builder2.AddMarkupContent(62, "<i class=\"brilalin-refresh\" b-0q3tvin6tu></i>\r\n                ");
                __builder2.AddContent(63, L["Refresh"]);
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        #pragma warning disable 1998
        /// <summary>
        /// Each of the four EventCallback parameters is bound once in each layout, so setting it
        /// from the parent wires both the desktop and mobile controls.
        /// </summary>
        [Parameter] public EventCallback OnAddAuthMethod { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        [Parameter] public EventCallback OnReregisterMfa { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        [Parameter] public EventCallback OnRevokeMfa { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        [Parameter] public EventCallback OnRefresh { get; set; }
        #pragma warning restore 1998
        #pragma warning disable 1998
        /// <summary>
        /// Injected localizer that supplies every visible label by key; a key it cannot resolve
        /// shows whatever the localizer returns for a missing entry, not an error raised here.
        /// </summary>
        [Inject] private IStringLocalizer<Index> L { get; set; }
        #pragma warning restore 1998
    }
}
