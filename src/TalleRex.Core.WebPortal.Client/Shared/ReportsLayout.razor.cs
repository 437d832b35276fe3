/*
 * Lays out a standalone page: a header holding a logo link, the current user's name and a
 * window-close button with a tooltip, and then the page Body. The user is loaded once at
 * initialization and shown when it arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class ReportsLayout : LayoutComponentBase
{
	[Inject] private CommonVariables Common { get; set; } = null!;
	[Inject] private AuthStateProvider Auth { get; set; } = null!;
	[Inject] private IStringLocalizer<ReportsLayout> Loc { get; set; } = null!;

	/// <summary>
	/// Null until GetCurrentUser completes, so the first render shows an empty heading.
	/// </summary>
	private AuthUser? _user;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "page-wrapper");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "page-inner");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "page-content-wrapper m-0");

		builder.OpenElement(6, "header");
		builder.AddAttribute(7, "class", "height-10 w-100 shadow-sm px-4 d-flex align-items-center");

		builder.OpenComponent<LinkButton>(8);
		builder.AddComponentParameter(9, "Url", "#");
		builder.AddComponentParameter(10, "Class", "d-inline-flex");
		// The lambda's sequence numbers start at 0 because they belong to the fragment's own
		// builder, not to the outer one.
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(logoBuilder =>
		{
			logoBuilder.OpenComponent<Logo>(0);
			logoBuilder.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", "buttons-container");
		builder.OpenElement(14, "h1");
		builder.AddAttribute(15, "class", "ml-auto mr-4 mt-1 title");
		builder.AddContent(16, _user?.UserName);
		builder.CloseElement();

		builder.OpenComponent<Tooltip>(17);
		// The explicit cast passes the localized text as a plain string rather than the
		// LocalizedString object.
		builder.AddComponentParameter(18, "Title", (string)Loc["CloseWindow"]);
		builder.AddComponentParameter(19, "Placement", TooltipPlacement.Left);
		builder.AddAttribute(20, "ChildContent", (RenderFragment)(closeBuilder =>
		{
			closeBuilder.OpenComponent<LinkButton>(0);
			closeBuilder.AddComponentParameter(1, "IconClass", "far fa-window-close fa-3x");
			// Clicking runs the browser's window.close() instead of navigating.
			closeBuilder.AddComponentParameter(2, "Url", "javascript: close();");
			closeBuilder.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(21, "main");
		// Body is the routed page content supplied by LayoutComponentBase.
		builder.AddContent(22, Body);
		builder.CloseElement();

		// These three closes end page-content-wrapper, page-inner and page-wrapper, in that order.
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
	}

	protected override async Task OnInitializedAsync()
	{
		_user = await Auth.GetCurrentUser();
		await base.OnInitializedAsync();
	}
}
