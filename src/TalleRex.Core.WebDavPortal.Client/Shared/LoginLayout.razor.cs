/*
 * Renders the frame for pages shown before sign-in: a header with only the logo, and the routed
 * page inside a single row container. The view mode cascaded to descendants is read from a
 * JavaScript getViewMode call during initialization. If that call throws a JSException, the
 * default is kept, so children always receive a value. The page title uses the localized format
 * with the branding company name, as in Layout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class LoginLayout : LayoutComponentBase
{
	[Inject] private CommonVariables Common { get; set; }
	[Inject] private CommonJS CommonJS { get; set; }
	[Inject] private IStringLocalizer<LoginLayout> Loc { get; set; }

	/// <summary>
	/// Starts as the default, so the render that happens before initialization finishes still
	/// cascades a valid mode.
	/// </summary>
	private ViewMode _viewMode = ViewModeDefault.ViewMode;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// Deserializes the script's result into the mutable form, then wraps it in an
			// immutable ViewMode.
			var loadedViewMode = await CommonJS.InvokeAsync<ViewModeMutable>("getViewMode");
			_viewMode = new ViewMode(loadedViewMode);
		}
		catch (JSException)
		{
			_viewMode = ViewModeDefault.ViewMode;
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CascadingValue<ViewMode>>(0);
		builder.AddComponentParameter(1, "Value", _viewMode);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildPage);
		builder.CloseComponent();
	}

	private void BuildPage(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, LocalizationHelper.LocalizeFormat(this, "PageTitleFormat", new object?[] { Common.BrandingPolicy?.CompanyName }).Trim())));
		builder.CloseComponent();

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "page-wrapper login-page-wrapper");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "page-inner");
		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "page-content-wrapper bg-transparent m-0");

		// Unlike Layout, the header has no translucent background and no user menu, so it closes
		// right after the logo.
		builder.OpenElement(8, "div");
		builder.AddAttribute(9, "class", "height-10 w-100 px-4");
		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "d-flex align-items-center container p-0 page-logo-wrapper");
		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", "page-logo width-mobile-auto m-0 align-items-center justify-content-center p-0 bg-transparent bg-img-none shadow-0 height-9");
		builder.OpenElement(14, "a");
		builder.AddAttribute(15, "href", "javascript:void(0)");
		builder.AddAttribute(16, "class", "page-logo-link press-scale-down d-flex align-items-center");
		builder.OpenComponent<Logo>(17);
		builder.AddComponentParameter(18, "style", "width: auto");
		builder.AddComponentParameter(19, "aria-roledescription", "logo");
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "flex-1");
		builder.OpenElement(22, "div");
		// The extra my-lg-5 class adds vertical margin on large screens, centring the login
		// content more than in Layout.
		builder.AddAttribute(23, "class", "container py-4 my-lg-5 px-4 px-sm-0");
		builder.OpenElement(24, "div");
		builder.AddAttribute(25, "class", "row");
		builder.AddContent(26, Body);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(27, "<div class=\"d-block pos-bottom position-absolute w-100\"><div class=\"d-flex flex-wrap justify-content-center text-white credit-tags\"></div></div>");
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}
}
