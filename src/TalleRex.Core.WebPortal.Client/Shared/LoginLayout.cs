/*
 * Layout for login pages. It sets the browser title from the branding company name and reads the
 * view mode from JavaScript on initialization. That view mode is cascaded as a ViewMode to all
 * content inside. Each page's Body is rendered within a branded frame that has a logo header above
 * it and a credits footer below. Fixed navigation is enabled through CommonJS once the view mode
 * has been read.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class LoginLayout : LayoutComponentBase
{
    [Inject]
    private CommonVariables Common { get; set; } = default!;

    [Inject]
    private CommonJS CommonJS { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Client.Shared.LoginLayout> Loc { get; set; } = default!;

    /// <summary>
    /// Stays default! until OnInitializedAsync finishes. Blazor renders once while that awaited
    /// work is pending, so descendants can receive a null cascaded value on the first render.
    /// </summary>
    private ViewMode _viewMode = default!;

    protected override async Task OnInitializedAsync()
    {
        // Calls the "getViewMode" JS function and wraps the returned mutable shape into a new
        // ViewMode.
        var mode = await CommonJS.InvokeAsync<ViewModeMutable>("getViewMode");
        _viewMode = new(mode);

        // Runs only after the view mode has been read, and both calls happen once, on
        // initialization.
        await CommonJS.FixedNavigation();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageTitle>(0);
        // The title is the localized PageTitleFormat filled with the company name. The name is
        // null when no branding policy exists, and Trim removes any leading or trailing whitespace
        // left in the result.
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) => __builder2.AddContent(2, LocalizationHelper.LocalizeFormat<Client.Shared.LoginLayout>(this, "PageTitleFormat", Common.BrandingPolicy?.CompanyName).Trim())));
        __builder.CloseComponent();
        __builder.AddMarkupContent(3, "\r\n\r\n");
        // The cascade is by type, so descendants read the value with a CascadingParameter of type
        // ViewMode.
        __builder.OpenComponent<CascadingValue<ViewMode>>(4);
        __builder.AddComponentParameter(5, "Value", (object)_viewMode);
        __builder.AddComponentParameter(6, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenElement(7, "div");
            __builder2.AddAttribute(8, "class", "page-wrapper login-page-wrapper");
            __builder2.OpenElement(9, "div");
            __builder2.AddAttribute(10, "class", "page-inner bg-brand-gradient");
            __builder2.OpenElement(11, "div");
            __builder2.AddAttribute(12, "class", "page-content-wrapper bg-transparent m-0");
            __builder2.AddAttribute(13, "style", "padding-left: 0;");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "height-10 w-100 shadow-lg px-4 bg-brand-gradient");
            __builder2.OpenElement(16, "div");
            __builder2.AddAttribute(17, "class", "d-flex align-items-center container p-0 page-logo-wrapper");
            __builder2.OpenElement(18, "div");
            __builder2.AddAttribute(19, "class", "page-logo width-mobile-auto m-0 align-items-center justify-content-center p-0 bg-transparent bg-img-none shadow-0 height-9");
            __builder2.OpenElement(20, "a");
            // javascript:void(0) makes the logo link clickable without navigating anywhere.
            __builder2.AddAttribute(21, "href", "javascript:void(0)");
            __builder2.AddAttribute(22, "class", "page-logo-link press-scale-down d-flex align-items-center");
            __builder2.OpenComponent<Logo>(23);
            __builder2.AddComponentParameter(24, "style", (object)"width: auto");
            __builder2.AddComponentParameter(25, "aria-roledescription", (object)"logo");
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(26, "\r\n                ");
            __builder2.OpenElement(27, "div");
            __builder2.AddAttribute(28, "class", "flex-1");
            // The pattern image uses a relative URL, which resolves against the document's base
            // URL.
            __builder2.AddAttribute(29, "style", "background: url('img/svg/pattern-1.svg') no-repeat center bottom fixed; background-size: cover;");
            __builder2.OpenElement(30, "div");
            __builder2.AddAttribute(31, "class", "container py-4 my-lg-5 px-4 px-sm-0");
            __builder2.OpenElement(32, "div");
            __builder2.AddAttribute(33, "class", "row");
            // Body is the page content routed to this layout, placed directly inside the row div.
            __builder2.AddContent(34, Body);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(35, "\r\n                    ");
            __builder2.OpenElement(36, "div");
            __builder2.AddAttribute(37, "class", "d-block pos-bottom position-absolute w-100");
            __builder2.OpenElement(38, "div");
            __builder2.AddAttribute(39, "class", "d-flex flex-wrap justify-content-center text-white credit-tags");
            // The credits sit in a full-width, absolutely positioned wrapper at the foot of the
            // content area.
            __builder2.OpenComponent<CreditsTag>(40);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
