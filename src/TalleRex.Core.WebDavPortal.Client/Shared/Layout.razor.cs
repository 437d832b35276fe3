/*
 * Renders the signed-in page frame: a header with the logo and an avatar dropdown, and the routed
 * page inside a single row container. On initialization it loads the current user and an avatar
 * URL. Blazor renders once before that async work finishes, so the first pass uses an empty image
 * and a null user, and a second render fills them in. The logout item signs out through
 * AuthStateProvider and then does a full reload to the login page. The view mode cascaded to child
 * components is always the fixed default, never a loaded one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Client.Services;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebDavPortal.Client.Helpers;


namespace TalleRex.Core.WebDavPortal.Client.Shared;

public class Layout : LayoutComponentBase
{
	[Inject] private NavigationManager Navigation { get; set; }
	[Inject] private IUsersController UsersController { get; set; }
	[Inject] private AuthStateProvider AuthStateProvider { get; set; }
	[Inject] private CommonVariables Common { get; set; }
	[Inject] private CommonJS CommonJS { get; set; }
	[Inject] private IStringLocalizer<LoginLayout> Loc { get; set; }

	private AuthorizedUser _user;
	private string _userImage = string.Empty;
	protected override async Task OnInitializedAsync()
	{
		// Stored for the avatar's alt text; the user may still be null while rendering starts.
		_user = await AuthStateProvider.GetCurrentUser();
		_userImage = await GetUserImage();
	}

	private async Task OnLogout()
	{
		await AuthStateProvider.Logout();
		// forceLoad set to true makes the browser fetch the login page again instead of routing on
		// the client, so in-memory client state is dropped.
		Navigation.NavigateTo("/auth/login", true);
	}

	/// <summary>
	/// Asks the auth provider for the user again instead of reading _user. Authenticated users get
	/// the server's image URL, or the default when the server returns null. Anyone else always gets
	/// the default.
	/// </summary>
	private async Task<string> GetUserImage()
	{
		string defaultImage = "/img/demo/avatars/avatar-m.png";
		if ((await AuthStateProvider.GetCurrentUser()).IsAuthenticated)
		{ return await UsersController.GetCurrentUserImage() ?? defaultImage; }
		else { return defaultImage; }
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CascadingValue<ViewMode>>(0);
		// Children receive the static default here, whereas LoginLayout loads the mode from
		// JavaScript.
		builder.AddComponentParameter(1, "Value", ViewModeDefault.ViewMode);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildPage);
		builder.CloseComponent();
	}

	private void BuildPage(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		// The company name may be null; Trim removes whitespace left around the formatted title.
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, LocalizationHelper.LocalizeFormat(this, "PageTitleFormat", new object?[] { Common.BrandingPolicy?.CompanyName }).Trim())));
		builder.CloseComponent();

		// Sequence numbers are fixed literals so the renderer can match frames between renders.
		// Any added frame needs its own number that keeps them ascending.
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "page-wrapper login-page-wrapper");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "page-inner");
		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "page-content-wrapper bg-transparent m-0");

		builder.OpenElement(8, "div");
		builder.AddAttribute(9, "class", "height-10 w-100 px-4");
		builder.AddAttribute(10, "style", "background-color: rgba(255, 255, 255, 0.6)");
		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "d-flex align-items-center container p-0 page-logo-wrapper");
		builder.OpenElement(13, "div");
		builder.AddAttribute(14, "class", "page-logo width-mobile-auto m-0 align-items-center justify-content-center p-0 bg-transparent bg-img-none shadow-0 height-9");
		builder.OpenElement(15, "a");
		builder.AddAttribute(16, "href", "javascript:void(0)");
		builder.AddAttribute(17, "class", "page-logo-link press-scale-down d-flex align-items-center");
		builder.OpenComponent<Logo>(18);
		builder.AddComponentParameter(19, "style", "width: auto");
		builder.AddComponentParameter(20, "aria-roledescription", "logo");
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(21, "div");
		builder.AddAttribute(22, "class", "ml-auto d-flex align-items-center");
		builder.OpenElement(23, "div");
		builder.AddAttribute(24, "class", "dropdown");
		builder.OpenElement(25, "a");
		builder.AddAttribute(26, "href", "javascript:void(0)");
		builder.AddAttribute(27, "class", "header-icon d-flex align-items-center justify-content-center ml-2");
		// The data-toggle attribute leaves opening the menu to the page's dropdown script, not to
		// Blazor.
		builder.AddAttribute(28, "data-toggle", "dropdown");
		builder.AddAttribute(29, "aria-expanded", "false");
		builder.OpenElement(30, "img");
		builder.AddAttribute(31, "src", _userImage);
		builder.AddAttribute(32, "class", "profile-image-md rounded-circle");
		// The null-conditional guards the first render before initialization has loaded the user.
		builder.AddAttribute(33, "alt", _user?.UserName);
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(34, "div");
		builder.AddAttribute(35, "class", "dropdown-menu dropdown-menu-right");
		builder.OpenElement(36, "a");
		builder.AddAttribute(37, "class", "dropdown-item");
		builder.AddAttribute(38, "href", "/account/edit");
		builder.AddMarkupContent(39, "<i class=\"fal fa-user mr-2\"></i> ");
		builder.AddContent(40, LocalizationHelper.Localize(this, "Profile", null));
		builder.CloseElement();
		builder.AddMarkupContent(41, "<div class=\"dropdown-divider\"></div>");
		builder.OpenElement(42, "a");
		builder.AddAttribute(43, "class", "dropdown-item");
		builder.AddAttribute(44, "href", "javascript:void(0)");
		builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnLogout));
		builder.AddMarkupContent(46, "<i class=\"fal fa-sign-out-alt mr-2\"></i> ");
		builder.AddContent(47, LocalizationHelper.Localize(this, "Logout", null));
		builder.CloseElement();
		// These five closes end, in order, the dropdown menu, the dropdown, the right-hand group,
		// the logo wrapper and the header bar.
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(48, "div");
		builder.AddAttribute(49, "class", "flex-1");
		builder.OpenElement(50, "div");
		builder.AddAttribute(51, "class", "container py-4 px-4 px-sm-0");
		builder.OpenElement(52, "div");
		builder.AddAttribute(53, "class", "row");
		builder.AddContent(54, Body);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(55, "<div class=\"d-block pos-bottom position-absolute w-100\"><div class=\"d-flex flex-wrap justify-content-center text-white credit-tags\"></div></div>");
		// This closes the flex-1 area, so the credits strip stays inside it, after the container.
		builder.CloseElement();

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}

}
