/*
 * Renders a fixed confirmation page shown after a password reset: a success badge with a localized
 * caption and notice, two full-width buttons that leave the page, a help hint, and a numbered
 * guide to setting up an authenticator app with store download badges. The component keeps no
 * state besides two injected services and overrides no lifecycle methods, so every render produces
 * the same tree. Only the two click handlers do any work, and each calls
 * NavigationManager.NavigateTo with a forced browser load. Elements close in reverse order of
 * opening, so the outer column div closes last.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth
{
    #line hidden
    using Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.WebAssembly.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using Blazored.LocalStorage;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using BlazorComponentBus;

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using TalleRex.Core.WebDavPortal.Client.Helpers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 19 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"
using TalleRex.Core.WebDavPortal.Client.Shared.Ui;

#line default
#line hidden
#nullable disable
#nullable restore
#line 20 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 21 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 22 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\_Imports.razor"

#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\Pages\Auth\PasswordResetSuccess.razor"
using TalleRex.Core.WebDavPortal.Client.Shared;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Reachable under both the account and auth paths, so links that use either route land on this
    /// page. It renders inside LoginLayout rather than the portal layout, because the user may not
    /// be signed in yet.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/account/password-reset-success")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/auth/password-reset-success")]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(LoginLayout))]
    public class PasswordResetSuccess : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The sequence numbers passed to the builder must stay fixed per call site, because the
        /// renderer diffs on them. When elements are added or removed, the later numbers are
        /// renumbered instead of being reused.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The outer div is a grid column narrowed by breakpoint classes and centered by auto
            // side margins. It is the last element closed at the end of this method.
            __builder.OpenElement(0, "div");
            // Widths step down from 7 of 12 columns on medium screens to 6 on large and 5 on
            // extra-large, so the card gets relatively narrower as the screen widens.
            __builder.AddAttribute(1, "class", "col-xl-5 col-lg-6 col-md-7 ml-auto mr-auto");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "card rounded-plus bg-faded shadow-sm");
            // The inline padding gives the card 2.5rem at the top and bottom and 2rem at the
            // sides.
            __builder.AddAttribute(4, "style", "padding: 2.5rem 2rem;");
            // This centered header block holds the badge, the caption and the sync notice. It
            // closes right after the notice paragraph.
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "class", "text-center mb-4");
            // Static markup for the green check badge is emitted as one literal, so it is never
            // diffed piece by piece.
            __builder.AddMarkupContent(7, "<div style=\"width: 56px; height: 56px; border-radius: 50%; background: rgba(40, 167, 69, 0.1); display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\"><i class=\"fal fa-check fa-lg\" style=\"color: #28a745;\"></i></div>\r\n            ");
            __builder.OpenElement(8, "h4");
            __builder.AddAttribute(9, "class", "fw-500 mb-2");
            __builder.AddAttribute(10, "style", "font-size: 1.5rem; letter-spacing: -0.01em;");
            // The caption and every other visible string come from this page's localizer resources
            // by key. A renamed key must also be renamed in each resource file, or that text goes
            // missing.
            __builder.AddContent(11, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "Caption"));
            __builder.CloseElement();
            // Whitespace literals such as this one become text nodes between sibling elements, and
            // each takes its own sequence number, so they count when later numbers are shifted.
            __builder.AddMarkupContent(12, "\r\n            ");
            __builder.OpenElement(13, "p");
            __builder.AddAttribute(14, "class", "text-muted mb-0");
            __builder.AddAttribute(15, "style", "font-size: 0.95rem; line-height: 1.6;");
            // The notice has mb-0 because the wrapping header block already supplies the mb-4 gap
            // below it.
            __builder.AddContent(16, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "SyncNotice"));
            __builder.CloseElement();
            // This close ends the header block. The two action blocks that follow are its siblings
            // inside the card.
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\r\n\r\n        ");
            // Each action block pairs a full-width button with a small centered caption that says
            // where the button leads. The mb-2 here and the mb-3 on the second block set the space
            // after each pair.
            __builder.OpenElement(18, "div");
            __builder.AddAttribute(19, "class", "mb-2");
            // This is a plain HTML button element rather than the shared Button component, so its
            // look comes only from the btn classes and the inline style below.
            __builder.OpenElement(20, "button");
            __builder.AddAttribute(21, "class", "btn btn-primary btn-lg w-100");
            __builder.AddAttribute(22, "style", "font-size: 0.95rem; padding: 0.75rem; border-radius: 8px;");
            // The click handler is bound through EventCallback.Factory with this component as
            // receiver, so the page re-renders after GoToM365 runs.
            __builder.AddAttribute(23, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 22 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\Pages\Auth\PasswordResetSuccess.razor"
                                GoToM365

#line default
#line hidden
#nullable disable
            ));
            // The label is added after the onclick attribute because the builder accepts
            // attributes on an element only before any child content. GoToM365 takes no parameter,
            // so the factory's parameterless overload is used and the MouseEventArgs is dropped.
            __builder.AddContent(24, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AccessM365"));
            __builder.CloseElement();
            __builder.AddMarkupContent(25, "\r\n            ");
            // The caption under the button uses the M365Description key and is smaller than the
            // button text, 0.8rem against 0.95rem.
            __builder.OpenElement(26, "p");
            __builder.AddAttribute(27, "class", "text-muted text-center mt-2 mb-0");
            __builder.AddAttribute(28, "style", "font-size: 0.8rem;");
            __builder.AddContent(29, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "M365Description"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(30, "\r\n\r\n        ");
            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class", "mb-3");
            __builder.OpenElement(33, "button");
            // The outline-secondary class marks this as the lesser of the two actions, while the
            // inline style matches the primary button's size, padding and radius.
            __builder.AddAttribute(34, "class", "btn btn-outline-secondary btn-lg w-100");
            __builder.AddAttribute(35, "style", "font-size: 0.95rem; padding: 0.75rem; border-radius: 8px;");
            // The profile button uses the same callback pattern, and it targets GoToProfile.
            __builder.AddAttribute(36, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
#line 26 "X:\VS\TalleRex.WebDavPortal\TalleRex.Core.WebDavPortal\TalleRex.Core.WebDavPortal.Client\Pages\Auth\PasswordResetSuccess.razor"
                                GoToProfile

#line default
#line hidden
#nullable disable
            ));
            // As with the first button, the label follows the onclick attribute, and GoToProfile's
            // parameterless signature means the click arguments are ignored.
            __builder.AddContent(37, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AccessProfile"));
            __builder.CloseElement();
            __builder.AddMarkupContent(38, "\r\n            ");
            __builder.OpenElement(39, "p");
            __builder.AddAttribute(40, "class", "text-muted text-center mt-2 mb-0");
            __builder.AddAttribute(41, "style", "font-size: 0.8rem;");
            // This caption repeats the first block's caption styling with the ProfileDescription
            // key.
            __builder.AddContent(42, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "ProfileDescription"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(43, "\r\n\r\n        ");
            // A chat hint sits between the action buttons and the authenticator section. It has no
            // handler and only tells the user where to find help.
            __builder.OpenElement(44, "p");
            // The mb-4 margin leaves room before the authenticator section's top border.
            __builder.AddAttribute(45, "class", "text-muted text-center mb-4");
            __builder.AddAttribute(46, "style", "font-size: 0.82rem;");
            // The icon and its trailing whitespace are one markup literal, so the localized hint
            // follows the icon inline within the same paragraph.
            __builder.AddMarkupContent(47, "<i class=\"fal fa-comment-dots mr-1\"></i>\r\n            ");
            __builder.AddContent(48, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "ChatHint"));
            __builder.CloseElement();
            __builder.AddMarkupContent(49, "\r\n\r\n        ");
            // The border color reads the --hairline custom property and falls back to a faint
            // black when that property is not defined. The top padding keeps the content clear of
            // the line.
            __builder.OpenElement(50, "div");
            __builder.AddAttribute(51, "style", "border-top: 1px solid var(--hairline, rgba(0,0,0,0.08)); padding-top: 1.5rem;");
            // This flex row puts the shield icon beside the title and description.
            // align-items-start keeps the icon on the top line when the text wraps, and
            // flex-shrink: 0 on the icon keeps its width.
            __builder.OpenElement(52, "div");
            __builder.AddAttribute(53, "class", "d-flex align-items-start mb-3");
            __builder.AddAttribute(54, "style", "gap: 10px;");
            __builder.AddMarkupContent(55, "<i class=\"fal fa-shield-check mt-1\" style=\"color: #886ab5; font-size: 1.1rem; flex-shrink: 0;\"></i>\r\n                ");
            // The unstyled div keeps the strong title and the muted span together as one flex
            // item, so both flow as inline text next to the icon.
            __builder.OpenElement(56, "div");
            __builder.OpenElement(57, "strong");
            __builder.AddAttribute(58, "style", "font-size: 0.88rem;");
            __builder.AddContent(59, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "FirstTimeTitle"));
            __builder.CloseElement();
            __builder.AddMarkupContent(60, "\r\n                    ");
            __builder.OpenElement(61, "span");
            __builder.AddAttribute(62, "class", "text-muted");
            __builder.AddAttribute(63, "style", "font-size: 0.84rem;");
            __builder.AddContent(64, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "FirstTimeDescription"));
            __builder.CloseElement();
            // The first close ends that text wrapper and the second ends the flex row, before the
            // step list starts.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(65, "\r\n            ");
            // Five numbered steps for setting up the authenticator app follow. Each item is its
            // own localized key, AuthStep1 through AuthStep5, so adding a step needs a new key in
            // each resource file.
            __builder.OpenElement(66, "ol");
            // The left padding of 1.25rem leaves room for the list numbers inside the card, and
            // the line height of 1.8 spaces the steps apart.
            __builder.AddAttribute(67, "class", "text-muted mb-3");
            __builder.AddAttribute(68, "style", "font-size: 0.84rem; line-height: 1.8; padding-left: 1.25rem;");
            __builder.OpenElement(69, "li");
            __builder.AddContent(70, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AuthStep1"));
            __builder.CloseElement();
            __builder.AddMarkupContent(71, "\r\n                ");
            __builder.OpenElement(72, "li");
            __builder.AddContent(73, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AuthStep2"));
            __builder.CloseElement();
            __builder.AddMarkupContent(74, "\r\n                ");
            __builder.OpenElement(75, "li");
            __builder.AddContent(76, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AuthStep3"));
            __builder.CloseElement();
            __builder.AddMarkupContent(77, "\r\n                ");
            __builder.OpenElement(78, "li");
            __builder.AddContent(79, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AuthStep4"));
            __builder.CloseElement();
            __builder.AddMarkupContent(80, "\r\n                ");
            __builder.OpenElement(81, "li");
            __builder.AddContent(82, TalleRex.Core.WebDavPortal.Shared.Helpers.LocalizationHelper.Localize<PasswordResetSuccess>(this, "AuthStep5"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(83, "\r\n            ");
            // The store badges open in a new tab with noopener and noreferrer, so the opened page
            // gets no handle back to this one.
            __builder.AddMarkupContent(84, "<div class=\"d-flex justify-content-center\" style=\"gap: 12px;\"><a href=\"https://apps.apple.com/app/microsoft-authenticator/id983156458\" target=\"_blank\" rel=\"noopener noreferrer\"><img src=\"https://developer.apple.com/assets/elements/badges/download-on-the-app-store.svg\" alt=\"Download on the App Store\" height=\"38\"></a>\r\n                <a href=\"https://play.google.com/store/apps/details?id=com.azure.authenticator\" target=\"_blank\" rel=\"noopener noreferrer\"><img src=\"https://upload.wikimedia.org/wikipedia/commons/7/78/Google_Play_Store_badge_EN.svg\" alt=\"Get it on Google Play\" height=\"38\"></a></div>");
            // These three closes end, in order, the authenticator section, the card and the outer
            // column. Anything added to the card must go before them.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        #pragma warning restore 1998
        /// <summary>
        /// Passing true forces a full browser load. An absolute external address cannot be routed
        /// inside the Blazor app anyway.
        /// </summary>
        private void GoToM365()
        {
            // The target is absolute, so the browser leaves the portal and replaces the current
            // page in the same tab. The store badges, by contrast, open a new tab.
            Navigation.NavigateTo("https://m365.cloud.microsoft/", true);
        }
        /// <summary>
        /// The root path is reloaded in full rather than routed client-side, so the app starts over
        /// with fresh authentication state after the reset.
        /// </summary>
        private void GoToProfile()
        {
            // The path is resolved against the app's base address, so the user lands on the
            // portal's root page whichever of the two routes showed this page.
            Navigation.NavigateTo("/", true);
        }
        /// <summary>
        /// Loc is injected but the markup reads text through LocalizationHelper.Localize with this
        /// component, so the helper decides which localizer is used.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private Microsoft.Extensions.Localization.IStringLocalizer<PasswordResetSuccess> Loc { get; set; }
        /// <summary>
        /// The framework sets Navigation before the component renders. Both button handlers depend
        /// on it, so the component works only when the renderer creates it, not when built with
        /// new.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager Navigation { get; set; }
    }
}
#pragma warning restore 1591
