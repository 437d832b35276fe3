/*
 * Fetches the feed-app list once when the component initializes and renders it as a row of
 * clickable tiles. Each tile hands its own app to RemoteAppLauncher together with the injected JS
 * runtime. The fetched array is the only state shared between loading and rendering, and while it
 * is null or empty nothing is drawn at all.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Storage;

public class FeedAppsPanel : ComponentBase
{
	[Inject] private IFeedAppsController FeedAppsController { get; set; } = null!;
	[Inject] private IJSRuntime Js { get; set; } = null!;

	/// <summary>
	/// Stays null until the fetch finishes, and also stays null when the fetch throws, so a failed
	/// load and an unfinished one render the same way.
	/// </summary>
	private FeedAppDto[]? _apps;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			_apps = await FeedAppsController.GetFeedApps();
		}
		catch
		{
			// Feed apps are optional — silently hide the section
		}
	}

	private Task LaunchApp(FeedAppDto app)
		=> RemoteAppLauncher.LaunchRemoteApp(Js, app);

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		if (_apps is null || _apps.Length == 0)
			return;

		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "class", "mb-4");
		__builder.OpenElement(2, "h5");
		__builder.AddAttribute(3, "class", "font-weight-bold");
		__builder.AddMarkupContent(4, "<i class=\"fal fa-th-large mr-2\"></i>");
		__builder.AddContent(5, LocalizationHelper.Localize<FeedAppsPanel>(this, "Apps"));
		__builder.CloseElement();
		__builder.AddMarkupContent(6, "\r\n        ");
		__builder.OpenElement(7, "div");
		__builder.AddAttribute(8, "class", "d-flex flex-wrap gap-3");
		foreach (var app in _apps)
		{
			__builder.OpenElement(9, "div");
			__builder.AddAttribute(10, "class", "text-center");
			__builder.AddAttribute(11, "style", "cursor: pointer; width: 80px;");
			// The foreach variable is fresh on each pass, so every tile's handler launches the app
			// it was drawn for rather than the last one in the array.
			__builder.AddAttribute(12, "onclick",
				      EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
				          LaunchApp(app)));
			// IconBase64 goes into src exactly as stored; a null or empty value falls back to the
			// generic window icon instead of an img.
			if (!string.IsNullOrEmpty(app.IconBase64))
			{
				__builder.OpenElement(13, "img");
				__builder.AddAttribute(14, "src", app.IconBase64);
				__builder.AddAttribute(15, "alt", app.Name);
				__builder.AddAttribute(16, "style", "width: 48px; height: 48px; object-fit: contain;");
				__builder.CloseElement();
			}
			else
			{
				__builder.AddMarkupContent(17, "<i class=\"fal fa-window fa-3x\" style=\"color: #5a5adb;\"></i>");
			}
			__builder.OpenElement(18, "div");
			__builder.AddAttribute(19, "class", "mt-1 small text-truncate");
			// The full name is repeated as the tooltip because the text-truncate class may cut it
			// off inside the 80px-wide tile.
			__builder.AddAttribute(20, "title", app.Name);
			__builder.AddContent(21, app.Name);
			__builder.CloseElement();
			__builder.CloseElement();
		}
		__builder.CloseElement();
		__builder.CloseElement();
	}
}
