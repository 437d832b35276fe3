/*
 * Renders one menu entry as a list item holding a link with an optional icon and the title, then
 * renders each child entry as a nested NavMenuItem in a hidden sub-list, so a whole menu tree is
 * drawn by this one component calling itself. LatestItemId and SelectedItemId are passed unchanged
 * to every depth. After its first render, only the entry whose Id equals LatestItemId calls the
 * page scripts that set up the side navigation and select the current entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class NavMenuItem : ComponentBase
{
	[Inject] private IconsService Icon { get; set; } = null!;
	[Inject] private NavigationManager Navigation { get; set; } = null!;
	[Inject] private IJSRuntime JS { get; set; } = null!;

	[Inject] private IMenuController Home { get; set; } = null!;

	[Parameter] public MenuItem Menu { get; set; } = new();
	[Parameter] public string? LatestItemId { get; set; }
	[Parameter] public string? SelectedItemId { get; set; }

	/// <summary>Top-level item: always shows its own Icon. Sub-items show an icon only when they have no <see cref="MenuItem.Url"/>.</summary>
	[Parameter] public bool TopLevel { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "li");
		builder.AddAttribute(1, "id", Menu.Id);

		builder.OpenElement(2, "a");
		// An entry with no Url gets href "#" and, below, an empty onclick, so clicking it does not
		// move the highlight.
		builder.AddAttribute(3, "href", string.IsNullOrEmpty(Menu.Url) ? "#" : Menu.Url);
		builder.AddAttribute(4, "title", Menu.Title);
		builder.AddAttribute(5, "data-filter-tags", Menu.Title?.ToLower());
		builder.AddAttribute(6, "class", " waves-effect waves-themed");
		// The inline script removes 'active' from every li under js-nav-menu and adds it to this
		// link's parent li.
		builder.AddAttribute(7, "onclick", !string.IsNullOrEmpty(Menu.Url)
			? "$('#js-nav-menu li.active').removeClass('active'); $(this).parent().addClass('active');"
			: "");
		if (TopLevel || string.IsNullOrEmpty(Menu.Url))
		{
			if (Menu.Icon.HasValue)
			{
				builder.OpenElement(8, "i");
				builder.AddAttribute(9, "class", Icon.Class(Menu.Icon, IconSize.Large));
				builder.CloseElement();
			}
		}
		builder.OpenElement(10, "span");
		builder.AddAttribute(11, "class", "nav-link-text");
		builder.AddContent(12, Menu.Title);
		builder.CloseElement();
		builder.CloseElement();

		if (Menu.Items.Count > 0)
		{
			builder.OpenElement(13, "ul");
			// The child list is rendered hidden, and nothing in this component shows it.
			builder.AddAttribute(14, "style", "display:none");
			foreach (var item in Menu.Items)
			{
				// TopLevel is not passed down, so children get false and follow the sub-item icon
				// rule.
				builder.OpenComponent<NavMenuItem>(15);
				builder.AddComponentParameter(16, "Menu", item);
				builder.AddComponentParameter(17, "LatestItemId", LatestItemId);
				builder.AddComponentParameter(18, "SelectedItemId", SelectedItemId);
				builder.CloseComponent();
			}
			builder.CloseElement();
		}

		builder.CloseElement();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		//below loading selected menu item is working only like additional fallback
		//when use navigate pages from other points, app should load not loaded submenu
		//or the similar case

		if (firstRender && LatestItemId == Menu.Id)
		{
			await JS.InvokeVoidAsync("initLeftNav");

			if (!string.IsNullOrEmpty(SelectedItemId))
				await JS.InvokeVoidAsync("selectNavMenuItem", SelectedItemId);
		}

		await base.OnAfterRenderAsync(firstRender);
	}
}
