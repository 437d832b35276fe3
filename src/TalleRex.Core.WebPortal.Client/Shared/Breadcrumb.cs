/*
 * Renders a breadcrumb trail, the browser page title and an optional company dropdown for the URL
 * given in Url. OnParametersSetAsync passes each new URL to Rebind. Rebind parses it through
 * MenuSingleton and fetches a BreadcrumbModel from the menu controller into DataSource, which
 * BuildRenderTree and GetPageTitle then read. _boundUrl is shared between these steps: it skips
 * repeat fetches and drops responses that arrive for an older URL. After every render a JS helper
 * is started on the container, and DisposeAsync tears it down.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class Breadcrumb : ComponentBase, IAsyncDisposable, IDisposable
{
	/// <summary>
	/// Added as an attribute name on every rendered element so that rules from the component's
	/// isolated stylesheet match this markup.
	/// </summary>
	private const string CssScope = "b-hnvkmzqvie";

	private ElementReference? _fadeScroll;

	/// <summary>
	/// Set by both Dispose and DisposeAsync, so no JS call is started after render once the
	/// component is being torn down.
	/// </summary>
	private bool _isDisposed = false;

	/// <summary>
	/// Holds the last URL handed to Rebind.
	/// </summary>
	private string? _boundUrl;

	[Inject] protected AuthStateProvider AuthStateProvider { get; set; } = null!;

	[Parameter] public string? Url { get; set; }

	protected BreadcrumbModel? DataSource { get; set; }

	[Inject] private IconsService Icons { get; set; } = null!;

	[Inject] private NavigationManager Navigation { get; set; } = null!;

	[Inject] private IInnerJS<Breadcrumb> Js { get; set; } = null!;

	[Inject] private MenuSingleton MenuSingleton { get; set; } = null!;

	[Inject] private IMenuController Menu { get; set; } = null!;

	/// <summary>
	/// Rebuilt on every access. It is empty when DataSource or its selector list is null.
	/// </summary>
	private IReadOnlyList<DropdownSelectorItem<string>> PackageOrgItems =>
		(DataSource?.PackageOrgSelectorItems ?? Enumerable.Empty<DropDownItem>())
		.Select(item => new DropdownSelectorItem<string>(
			GetPackageOrgKey(item),
			item.Text ?? string.Empty))
		.ToArray();

	/// <summary>
	/// Uses the key of the first active item; with none active, the first item's key; with no
	/// items, null.
	/// </summary>
	private string? SelectedPackageOrg =>
		DataSource?.PackageOrgSelectorItems?.FirstOrDefault(item => item.IsActive) is { } activeItem
			? GetPackageOrgKey(activeItem)
			: PackageOrgItems.FirstOrDefault()?.Key;

	private string PackageOrgIcon =>
		Icons.Class(DataSource?.PackageOrgSelectorItems?.FirstOrDefault(item => item.IsActive)?.Icon ?? IconUi.CinderellaProviderPackageOrg);

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The sequence numbers are fixed constants so Blazor's diff can match frames between
		// renders; reusing the numbers inside the loop is allowed.
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, GetPageTitle())));
		builder.CloseComponent();
		builder.AddMarkupContent(3, "\r\n\r\n");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "breadcrumb-container");
		builder.AddAttribute(6, CssScope);
		builder.OpenElement(7, "div");
		builder.AddAttribute(8, "class", "breadcrumb-scrollbox-fade");
		builder.AddAttribute(9, CssScope);
		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "breadcrumb-scrollbox custom-scrollbar");
		builder.AddAttribute(12, CssScope);
		builder.OpenElement(13, "ol");
		builder.AddAttribute(14, "class", "breadcrumb page-breadcrumb");
		builder.AddAttribute(15, "data-is-selected-user-different", DataSource?.IsSelectedUserDifferentFromAuthorized ?? false ? "true" : "false");
		builder.AddAttribute(16, CssScope);

		var breadcrumbsItems = DataSource?.Breadcrumbs ?? Enumerable.Empty<BreadcrumbItem>();
		var lastBreadcrumb = breadcrumbsItems.LastOrDefault();
		foreach (var breadcrumb in breadcrumbsItems)
		{
			builder.OpenElement(17, "li");
			// Only the exact last instance is marked active, because ReferenceEquals is used, so
			// equal-looking duplicates earlier in the list stay inactive. An empty list renders no
			// items.
			builder.AddAttribute(18, "class", "breadcrumb-item " + (ReferenceEquals(lastBreadcrumb, breadcrumb) ? "active" : ""));
			builder.AddAttribute(19, CssScope);
			// Items without a Url render as a plain span rather than a link.
			if (breadcrumb.Url != null)
			{
				builder.OpenElement(20, "a");
				builder.AddAttribute(21, "href", breadcrumb.Url);
				builder.AddAttribute(22, "class", "breadcrumb-link");
				builder.AddAttribute(23, CssScope);
				if (breadcrumb.Icon.HasValue)
				{
					builder.OpenElement(24, "i");
					builder.AddAttribute(25, "class", Icons.Class(breadcrumb.Icon));
					builder.AddAttribute(26, CssScope);
					builder.CloseElement();
				}

				builder.AddContent(27, breadcrumb.Title);
				builder.CloseElement();
			}
			else
			{
				builder.OpenElement(28, "span");
				builder.AddAttribute(29, "class", "breadcrumb-link");
				builder.AddAttribute(30, CssScope);
				if (breadcrumb.Icon.HasValue)
				{
					builder.OpenElement(31, "i");
					builder.AddAttribute(32, "class", Icons.Class(breadcrumb.Icon));
					builder.AddAttribute(33, CssScope);
					builder.CloseElement();
				}

				builder.AddContent(34, breadcrumb.Title);
				builder.CloseElement();
			}

			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(35, "\r\n        ");
		builder.OpenElement(36, "div");
		builder.AddAttribute(37, "class", "fade-scrollbox");
		builder.AddAttribute(38, CssScope);
		builder.AddElementReferenceCapture(39, value => _fadeScroll = value);
		builder.CloseElement();
		builder.CloseElement();

		// When the list is null the lifted comparison is false, so the selector is left out.
		if (DataSource?.PackageOrgSelectorItems?.Count > 0)
		{
			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "package-org-selector");
			builder.AddAttribute(42, CssScope);
			builder.OpenComponent<DropdownSelector<string>>(43);
			builder.AddComponentParameter(44, "Items", PackageOrgItems);
			builder.AddComponentParameter(45, "SelectedValue", SelectedPackageOrg);
			builder.AddComponentParameter(46, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnPackageOrgChanged));
			builder.AddComponentParameter(47, "LeadingIconClass", PackageOrgIcon);
			builder.AddComponentParameter(48, "DefaultLabel", LocalizationHelper.Localize(this, "SelectCompany", null));
			builder.AddComponentParameter(49, "Class", "package-org-dropdown");
			builder.CloseComponent();
			builder.CloseElement();
		}

		builder.CloseElement();
	}

	/// <summary>
	/// The key prefers Url, then Value, then Id. For example, Url null and Value "7" gives "7". Any
	/// item with all three null shares the empty key.
	/// </summary>
	private static string GetPackageOrgKey(DropDownItem item) => item.Url ?? item.Value ?? item.Id ?? string.Empty;

	/// <summary>
	/// Empty or whitespace keys cause no navigation. Otherwise the selected key is navigated to as
	/// a URL.
	/// </summary>
	private void OnPackageOrgChanged(string packageOrgUrl)
	{
		if (!string.IsNullOrWhiteSpace(packageOrgUrl))
		{
			Navigation.NavigateTo(packageOrgUrl);
		}
	}

	protected override async Task OnParametersSetAsync()
	{
		// A null Url is treated as the root path, so null and "/" count as the same bound URL.
		var url = Url ?? "/";
		// An unchanged URL keeps the current DataSource and makes no new request.
		if (string.Equals(url, _boundUrl, StringComparison.Ordinal))
		{
			return;
		}

		_boundUrl = url;
		await Rebind(url);
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (!_isDisposed)
		{
			// Runs after every render, not only the first, so the helper is initialised again each
			// time.
			await Js.InnerInvokeVoidAsync("initBreadcrumbHelper", ".breadcrumb-container", ".page-content-wrapper");
		}
	}

	public void Dispose()
	{
		_isDisposed = true;
	}

	public async ValueTask DisposeAsync()
	{
		_isDisposed = true;
		await Js.InnerInvokeVoidAsync("destroyBreadcrumbHelper", ".breadcrumb-container");
	}

	private async Task Rebind(string url, bool notifyStateChanged = false)
	{
		// These URLs return before the auth check, so the previous DataSource stays in place.
		if (url.Contains("/redirect-to?"))
		{
			// skip the state redirect URL
			return;
		}

		var user = await AuthStateProvider.GetCurrentUser();
		// With no authenticated user the old DataSource is kept as well.
		if (user is null || !user.IsAuthenticated)
		{
			return;
		}

		// The IDs parsed here may be null and are passed unchanged to GetBreadcrumb.
		MenuSingleton.GetParametersFromUrl(url, out int? userId, out int? packageId, out int? orgId, out Control? control);
		try
		{
			var breadcrumbModel = await Menu.GetBreadcrumb(userId, packageId, orgId, url);
			// A response for a URL that is no longer the bound one is discarded.
			if (string.Equals(url, _boundUrl, StringComparison.Ordinal))
			{
				DataSource = breadcrumbModel;
			}
		}
		catch (Exception ex)
		{
			// On failure DataSource is not changed and the error is shown as a toast with the
			// request's IDs and URL.
			await ErrorHelper.ToastError(Js, ex,
				$"Sorry, can't show breadcrumbs for userId {userId}, packageId {packageId}, orgId {orgId}, url {url}", 5000);
		}

		// This is false on the OnParametersSetAsync path, where Blazor renders after the awaited
		// task anyway.
		if (notifyStateChanged)
		{
			StateHasChanged();
		}
	}

	private string GetPageTitle()
	{
		var breadcrumbsItems = DataSource?.Breadcrumbs ?? Enumerable.Empty<BreadcrumbItem>();
		// The first item that has an icon is used as the company part of the title.
		var companyBreadcrumb = breadcrumbsItems.FirstOrDefault(x => x.Icon != null);
		var lastBreadcrumb = breadcrumbsItems.LastOrDefault();
		var breadcrumb = $"{companyBreadcrumb?.Title} - {lastBreadcrumb?.Title}";
		// With no icon item and last title "Reports", the text is " - Reports", which becomes
		// "Reports". A single icon item "Sales" gives "Sales - Sales". An empty list gives " - ",
		// which is cut to an empty string.
		var breadcrumbTitle = breadcrumb.StartsWith(" - ") ? breadcrumb.Substring(3 /* " - ".Length */) : breadcrumb;
		if (string.IsNullOrWhiteSpace(breadcrumbTitle))
		{
			// Falls back to the title of the control parsed from the URL, or an empty string if
			// none is found.
			breadcrumbTitle = UrlInfo.Parse(Url ?? "/")?.Control?.Title ?? string.Empty;
		}

		return breadcrumbTitle.Trim();
	}
}
