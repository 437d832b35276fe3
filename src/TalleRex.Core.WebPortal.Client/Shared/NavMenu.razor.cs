using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Shared;

/// <summary>
/// Side menu for the current user, package or organization. The tree is rebuilt only when those ids
/// change; otherwise only the selected item moves.
/// </summary>
public class NavMenu : ComponentBase, IDisposable
{
	[Inject] private MenuSingleton MenuSingleton { get; set; } = null!;
	[Inject] private IStringLocalizer<NavMenu> Loc { get; set; } = null!;
	[Inject] private IJSRuntime Js { get; set; } = null!;
	[Inject] private ComponentBus Bus { get; set; } = null!;
	[Inject] private IMenuController Menu { get; set; } = null!;

	[Parameter] public string? Url { get; set; }
	/// <summary>
	/// Per instance, so each NavMenu's first parameter set binds. It is only ever set to false, so
	/// after this instance's first render, later parameter sets run the skip checks.
	/// </summary>
	private bool _isFirstRender = true;
	private bool _suppressNextRender;
	private string? _boundUrl;
	/// <summary>
	/// Caches the Control parsed from each item URL. It is cleared whenever the tree is replaced,
	/// so entries never outlive the menu they came from.
	/// </summary>
	private readonly Dictionary<string, Control> _itemControls = new(StringComparer.Ordinal);

	protected string? SelectedItemId { get; set; }
	protected string? LatestItemId { get; set; }
	protected MenuModel? MenuTree { get; set; }
	protected bool Loading { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The spinner is drawn above the list. The list is still emitted, empty while MenuTree is
		// null.
		if (Loading)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "nav-spinner");
			builder.OpenComponent<Spinner>(2);
			builder.AddComponentParameter(3, "DisplayLabel", true);
			builder.CloseComponent();
			builder.CloseElement();
		}

		builder.OpenElement(4, "ul");
		builder.AddAttribute(5, "id", "js-nav-menu");
		builder.AddAttribute(6, "class", "nav-menu");
		foreach (var item in MenuTree?.Items ?? Enumerable.Empty<MenuItem>())
		{
			builder.OpenComponent<NavMenuItem>(7);
			builder.AddComponentParameter(8, "Menu", item);
			builder.AddComponentParameter(9, "LatestItemId", LatestItemId);
			builder.AddComponentParameter(10, "SelectedItemId", SelectedItemId);
			builder.AddComponentParameter(11, "TopLevel", true);
			builder.CloseComponent();
		}
		builder.CloseElement();
	}

	protected override bool ShouldRender()
	{
		// This is a one-shot flag: it cancels exactly one render and then resets.
		if (_suppressNextRender)
		{
			_suppressNextRender = false;
			return false;
		}
		return true;
	}

	protected override async Task OnInitializedAsync()
	{
		Bus.Subscribe<MenuUpdatedEvent>(MenuUpdatedEventHandler);
		await base.OnInitializedAsync();
	}

	protected override async Task OnParametersSetAsync()
	{
		var url = Url ?? "/";

		// The first parameter set must always bind, even if the URL matches a skip rule or the
		// last bound URL.
		if (!_isFirstRender)
		{
			if (ShouldSkipRebinding(url)
			    || string.Equals(url, _boundUrl, StringComparison.Ordinal)) // spurious set, nothing changed
			{
				// Returning here skips base.OnParametersSetAsync. The flag stops the render that
				// would otherwise follow this parameter set.
				_suppressNextRender = true;
				return;
			}
		}

		_boundUrl = url;

		// True means the tree was rebuilt or loading failed. Either way the selection is already
		// handled or can't be, so the selection pass is skipped.
		if (await Rebind(url))
			return;

		var prevSelectedId = SelectedItemId;
		await RebindSelectedItem(url);
		// If the selection did not change, the page is left as it is and not redrawn.
		if (SelectedItemId == prevSelectedId)
			_suppressNextRender = true;

		await base.OnParametersSetAsync();
	}

	protected override void OnAfterRender(bool firstRender)
	{
		_isFirstRender = false;
		base.OnAfterRender(firstRender);
	}

	private bool ShouldSkipRebinding(string url) =>
		url.Contains(Control.CheckIn_Current.BlazorUrl)
		|| url.Contains(Control.CheckIn_Edit.BlazorUrl);

	private async Task<bool> Rebind(string url)
	{
		// Redirect URLs never bind. Returning true leaves the current tree and selection as they
		// are.
		if (url.Contains("/redirect-to?"))
			return true;

		bool firstLoad = MenuTree == null;

		//parse userId, packageId and orgId via query string
		MenuSingleton.GetParametersFromUrl(
			url ?? "/",
			out var userId,
			out var packageId,
			out var orgId,
			out var control);

		MenuDefaults menudef;

		//if tree already exists and it's for user/orgId/package passed as parameters - no need to rebind tree
		if (MenuTree != null
			&& packageId == MenuTree.PackageId
			&& userId == MenuTree.UserId
			&& orgId == MenuTree.OrgId)
			return false;

		SelectedItemId = null;
		MenuTree       = null;
		LatestItemId   = null;
		_itemControls.Clear();
		// Clearing the tree and showing the spinner before the await makes the old menu disappear
		// while the new one loads.
		Loading  = true;
		StateHasChanged();

		var model = new MenuModel();
		try
		{
			model = await Menu.GetMenu(userId, packageId, orgId);
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e, $"Sorry, can't show Menu for userId {userId}, packageId {packageId}, orgId {orgId}");
			// On failure MenuTree stays null and Loading stays true, so the spinner remains until
			// a later rebind succeeds.
			return true;
		}

		//set current user/package/org in singleton
		menudef = new MenuDefaults
		{
			UserId    = model.UserId,
			PackageId = model.PackageId,
			OrgId     = model.OrgId
		};
		MenuSingleton.SetCurrent(menudef);

		//set defaults in singleton (first page is logged in manager's menu - IsRoot == true)
		if (firstLoad)
		{
			// The root defaults are taken from this menu only when the first URL has no ids.
			// Otherwise they are fetched separately, because this menu belongs to someone else.
			if (!userId.HasValue && !packageId.HasValue && !orgId.HasValue) //root view - user is logged in as manager
				MenuSingleton.SetRoot(menudef);
			else
				MenuSingleton.SetRoot(await Menu.GetRootDefaults());
		}

		MenuTree       = model;
		SelectedItemId = GetSelectedItemIdByControl(model.Items, control);
		// An empty tree has no last leaf, so nothing gets the one-time initLeftNav call from
		// NavMenuItem.
		if (!model.Items.Any())
			LatestItemId = null;
		else
			LatestItemId = GetLatestItemId(model.Items.Last()); //setting last not the first - to keep expanded nodes correct

		Loading = false;
		StateHasChanged();
		return true;
	}

	private async Task RebindSelectedItem(string url)
	{
		var newSelectedId = GetSelectedItemId(MenuTree?.Items ?? Array.Empty<MenuItem>(), url);
		if (newSelectedId != SelectedItemId)
		{
			SelectedItemId = newSelectedId;
			await Js.InvokeVoidAsync("selectNavMenuItem", newSelectedId);
		}
	}

	/// <summary>
	/// async void: the bus caller observes no exception, so UpdateMenuTree reports its own errors
	/// and does not rethrow them.
	/// </summary>
	private async void MenuUpdatedEventHandler(MessageArgs args)
	{
		await UpdateMenuTree(Url ?? "/");
	}

	private async Task UpdateMenuTree(string url)
	{
		try
		{
			MenuSingleton.GetParametersFromUrl(url, 
				out var userId, 
				out var packageId, 
				out var orgId, 
				out var _);

			// The extra true argument is passed only on event-driven refreshes, not on navigation.
			MenuTree = await Menu.GetMenu(userId, packageId, orgId, true);
			SelectedItemId = GetSelectedItemId(MenuTree?.Items ?? Enumerable.Empty<MenuItem>(), url);
			await JsHelper.ToastSuccess(Js, Loc["UpdateMenuTreeSuccess"]);
			StateHasChanged();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	/// <summary>
	/// Walks the last child down to the deepest last leaf. For example, a root with children A and
	/// B, where B has B1 and B2, gives B2.
	/// </summary>
	private string GetLatestItemId(MenuItem item)
	{
		if (item.Items.Count != 0)
			return GetLatestItemId(item.Items.Last());

		return item.Id;
	}

	private string? GetSelectedItemId(IEnumerable<MenuItem> items, string url)
	{
		MenuSingleton.GetParametersFromUrl(url, out _, out _, out _, out var control);

		return GetSelectedItemIdByControl(items, control);
	}

	/// <summary>
	/// Matching runs in three passes: exact control, then the Exchange domain cross-mapping, then
	/// the page's default control. The first non-empty id wins.
	/// </summary>
	private string? GetSelectedItemIdByControl(IEnumerable<MenuItem> items, Control? control)
	{
		if (control == Control.SpaceExchangeServer_OrgDomains)
			control = Control.SpaceExchangeServer_Domains; //always select its menu item

		var rootItems = items as IList<MenuItem> ?? items.ToList();

		//will get precise selection - first try...
		foreach (var item in rootItems)
		{
			var selectedItemId = GetSelectedItemId(item, control);
			if (!string.IsNullOrEmpty(selectedItemId))
				return selectedItemId;
		}

		//cross domain may be used for SE org domains - load its menu item also if we select user domains
		foreach (var item in rootItems)
		{
			var selectedItemId = GetSelectedItemIdCrossDomain(item, control);
			if (!string.IsNullOrEmpty(selectedItemId))
				return selectedItemId;
		}

		// Without a page no default control can be looked up, so only the first two passes apply.
		if (control?.Page == null)
			return null;

		//will get default selected menu items by control - second try
		var controlDef = Control.GetDefault(control?.Page);
		foreach (var item in rootItems)
		{
			var selectedItemId = GetSelectedItemId(item, controlDef);
			if (!string.IsNullOrEmpty(selectedItemId))
				return selectedItemId;
		}

		return null;
	}

	private Control? GetItemControl(string url)
	{
		if (_itemControls.TryGetValue(url, out var cached))
			return cached;

		MenuSingleton.GetParametersFromUrl(url, out _, out _, out _, out var control);
		_itemControls[url] = control;
		return control;
	}

	private string? GetSelectedItemId(MenuItem item, Control? control)
	{
		if (!string.IsNullOrEmpty(item.Url))
		{
			var itemControl = GetItemControl(item.Url);

			//we have cases when some pages may be presented by different MenuItems
			//like 'Server/List' can be in 'SpaceExchangeServer_OrgDomains' as well
			if (control?.Parent != null)
			{
				if (control.Parent == itemControl)
					return item.Id;
			}
			else
			{
				// When both controls are null, their BlazorUrls are both null and compare equal.
				// An unparsed page can then select the first item whose URL also failed to parse.
				if (control?.BlazorUrl == itemControl?.BlazorUrl)
					return item.Id;
			}
			return null;
		}

		// Only items without a URL are searched recursively. An item that has a URL ends the
		// search down its branch.
		foreach (var subitem in item.Items)
		{
			var selectedItemId = GetSelectedItemId(subitem, control);
			if (!string.IsNullOrEmpty(selectedItemId))
				return selectedItemId;
		}
		return null;
	}

	private string? GetSelectedItemIdCrossDomain(MenuItem item, Control? control)
	{
		if (!string.IsNullOrEmpty(item.Url))
		{
			var itemControl = GetItemControl(item.Url);

			//we have cases when some pages may be presented by different MenuItems
			//like ExchengeServer domains are the same, so have different places in menu
			//also some pages are from one domain and from other
			//app will select 'SpaceExchangeServer_Domains' menu item
			//using rule from GetSelectedItemIdByControl, but page is 'SpaceExchangeServer_OrgDomains'
			if (control == Control.SpaceExchangeServer_Domains
				&& itemControl == Control.SpaceExchangeServer_OrgDomains)
				return item.Id;

			//the same for pages whose parent is 'SpaceExchangeServer_Domains'
			if (control?.Parent == Control.SpaceExchangeServer_Domains
				&& itemControl == Control.SpaceExchangeServer_OrgDomains)
				return item.Id;

			//the same SE Org Domains are from org packages and no menu, so 'Server/List' page is presented
			//but the item will be selected
			if (control?.Parent == Control.SpaceExchangeServer_OrgDomains
				&& itemControl == Control.SpaceExchangeServer_Domains)
				return item.Id;

			return null;
		}

		foreach (var subitem in item.Items)
		{
			var selectedItemId = GetSelectedItemIdCrossDomain(subitem, control);
			if (!string.IsNullOrEmpty(selectedItemId))
				return selectedItemId;
		}
		return null;
	}

	public void Dispose()
	{
		Bus.UnSubscribe<MenuUpdatedEvent>(MenuUpdatedEventHandler);
	}
}
