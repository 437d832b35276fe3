/*
 * Renders the header of a deleted user's pages: the display name, a "deleted" badge, an optional
 * service-level badge and email, a back-to-list button and caller-supplied actions, followed by
 * the same tab set shown twice, as desktop nav tabs and as a mobile dropdown. On initialization a
 * placeholder tab set without URLs is built first, then the user info and the real tab list load
 * concurrently. Both loads go through the shared memory cache, keyed by organization, account and
 * package with a five-minute sliding expiration, and store the pending Task so later callers reuse
 * the same request. When the tab list arrives, the nav and dropdown items are rebuilt with URLs
 * and the current selection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

/// <summary>
/// Renders the header and tab navigation shared by all controls opened from deleted mailboxes.
/// </summary>
public class DeletedUserTabs : ComponentBase
{
	/// <summary>
	/// Localizer for the header texts, the back button and the nav label; tab captions come from
	/// LocalizationHelper instead.
	/// </summary>
	[Inject] private IStringLocalizer<DeletedUserTabs> L { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }
	[Inject] private IMemoryCache MemoryCache { get; set; }
	[Inject] private IConnectorsController ConnectorsController { get; set; }
	[Inject] private IUserTabsController UserTabsController { get; set; }

	/// <summary>
	/// Gets or sets the selected organization package ID.
	/// </summary>
	[Parameter, EditorRequired] public int PackageId { get; set; }

	/// <summary>
	/// Gets or sets the selected organization ID.
	/// </summary>
	[Parameter, EditorRequired] public int OrgItemId { get; set; }

	/// <summary>
	/// Gets or sets the selected account ID, preserved when switching tabs.
	/// </summary>
	[Parameter, EditorRequired] public int AccountId { get; set; }

	/// <summary>
	/// Gets or sets the currently selected header tab.
	/// </summary>
	[Parameter] public DeletedUserTabType SelectedTabType { get; set; }

	/// <summary>
	/// Gets or sets additional header actions provided by the containing control.
	/// </summary>
	[Parameter] public RenderFragment HeaderActions { get; set; }

	/// <summary>
	/// Built anew on each access; it adds the account ID to every tab URL, formatted with the
	/// invariant culture, so switching tabs keeps the same account selected.
	/// </summary>
	private QueryParams AdditionalParams => new()
	{
		[QueryParam.SpaceExchangeServer_All_AccountId] = AccountId.ToString(CultureInfo.InvariantCulture),
	};

	/// <summary>
	/// Stays null until LoadTabs finishes; while it is null the nav shows a loading state and the
	/// dropdown is disabled.
	/// </summary>
	private TabItemUi[] _tabs;
	/// <summary>
	/// Stays null if the load fails, in which case the header shows no name, service level or
	/// email.
	/// </summary>
	private UserDisplayNameServiceLevel _userInfo;
	private NavTabItem[] _navTabItems = [];
	private DropdownSelectorItem<DeletedUserTabType>[] _mobileTabs = [];

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "header");
		builder.AddAttribute(1, "class", "deleted-user-header");
		builder.AddAttribute(2, "b-yy3emapuod");
		builder.AddMarkupContent(3, "<div class=\"deleted-user-header-icon\" b-yy3emapuod><i class=\"brilalin-cross-user\" aria-hidden=\"true\" b-yy3emapuod></i></div>\r\n    ");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "deleted-user-header-heading");
		builder.AddAttribute(6, "b-yy3emapuod");
		builder.OpenElement(7, "h1");
		builder.AddAttribute(8, "b-yy3emapuod");
		// A non-breaking space keeps the heading as a line of text while the name is unknown.
		builder.AddContent(9, _userInfo?.DisplayName ?? "\u00A0");
		builder.CloseElement();
		builder.AddMarkupContent(10, "\r\n        ");
		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "deleted-user-header-statuses");
		builder.AddAttribute(13, "b-yy3emapuod");
		builder.OpenElement(14, "span");
		builder.AddAttribute(15, "class", "deleted-user-header-status deleted-user-header-status--deleted");
		builder.AddAttribute(16, "b-yy3emapuod");
		builder.AddMarkupContent(17, "<i class=\"brilalin-cross-user\" aria-hidden=\"true\" b-yy3emapuod></i>\r\n                ");
		builder.AddContent(18, L["DeletedUser"].Value);
		builder.CloseElement();

		// The service-level badge appears only when a level name exists; its tooltip falls back to
		// the name when there is no description.
		if (!string.IsNullOrEmpty(_userInfo?.ServiceLevel?.LevelName))
		{
			builder.OpenElement(19, "span");
			builder.AddAttribute(20, "class", "deleted-user-header-status");
			builder.AddAttribute(21, "style", ServiceLevelStyle(_userInfo.ServiceLevel.Color));
			builder.AddAttribute(22, "title", _userInfo.ServiceLevel.LevelDescription ?? _userInfo.ServiceLevel.LevelName);
			builder.AddAttribute(23, "b-yy3emapuod");
			builder.AddContent(24, _userInfo.ServiceLevel.LevelName);
			builder.CloseElement();
		}

		if (!string.IsNullOrEmpty(_userInfo?.PrimaryEmailAddress))
		{
			builder.OpenElement(25, "span");
			builder.AddAttribute(26, "class", "deleted-user-header-email");
			builder.AddAttribute(27, "title", _userInfo.PrimaryEmailAddress);
			builder.AddAttribute(28, "b-yy3emapuod");
			builder.AddContent(29, _userInfo.PrimaryEmailAddress);
			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(30, "\r\n    ");
		builder.OpenElement(31, "div");
		builder.AddAttribute(32, "class", "deleted-user-header-actions");
		builder.AddAttribute(33, "b-yy3emapuod");
		builder.OpenComponent<Button>(34);
		builder.AddComponentParameter(35, "Style", ButtonStyle.Secondary);
		builder.AddComponentParameter(36, "Access", (AuthAccessType?)AuthAccessType.View);
		builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, BackToList));
		builder.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
		{
			content.AddContent(39, L["BackToList"].Value);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(40, "\r\n        ");
		builder.AddContent(41, HeaderActions);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(42, "\r\n\r\n");
		builder.OpenElement(43, "nav");
		builder.AddAttribute(44, "aria-label", L["Tabs"].Value);
		// The loading modifier class and aria-busy both follow whether the real tab list has
		// arrived.
		builder.AddAttribute(45, "class", "deleted-user-tabs " + (_tabs is null ? "deleted-user-tabs--loading" : null));
		builder.AddAttribute(46, "aria-busy", _tabs is null ? "true" : "false");
		builder.AddAttribute(47, "b-yy3emapuod");
		builder.OpenElement(48, "div");
		builder.AddAttribute(49, "class", "deleted-user-tabs-desktop");
		builder.AddAttribute(50, "b-yy3emapuod");
		builder.OpenComponent<NavTabs>(51);
		builder.AddComponentParameter(52, "Items", _navTabItems);
		builder.CloseComponent();
		builder.CloseElement();
		builder.AddMarkupContent(53, "\r\n    ");
		builder.OpenElement(54, "div");
		builder.AddAttribute(55, "class", "deleted-user-tabs-mobile");
		builder.AddAttribute(56, "b-yy3emapuod");
		builder.OpenComponent<DropdownSelector<DeletedUserTabType>>(57);
		builder.AddComponentParameter(58, "Items", (IReadOnlyList<DropdownSelectorItem<DeletedUserTabType>>)_mobileTabs);
		builder.AddComponentParameter(59, "SelectedValue", SelectedTabType);
		builder.AddComponentParameter(60, "SelectedValueChanged", EventCallback.Factory.Create<DeletedUserTabType>(this, NavigateToTab));
		builder.AddComponentParameter(61, "Class", "deleted-user-tabs-selector");
		builder.AddComponentParameter(62, "Disabled", _tabs is null);
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();
	}

	protected override async Task OnInitializedAsync()
	{
		// Placeholder items are built before any await, so the first render already shows tab
		// captions.
		BuildTabItems();

		await Task.WhenAll(
			LoadUserInfo(),
			LoadTabs());
	}

	/// <summary>
	/// If the request fails, the error is swallowed and _userInfo stays null.
	/// </summary>
	private async Task LoadUserInfo()
	{
		// For example, OrgItemId 12, AccountId 34 and PackageId 5 give
		// "UserDisplayNameServiceLevel_12_34_5".
		var cacheKey = $"UserDisplayNameServiceLevel_{OrgItemId}_{AccountId}_{PackageId}";
		Task<UserDisplayNameServiceLevel> cachedTask = null;

		try
		{
			// The cache holds the Task itself, so a second caller with the same key awaits the
			// same request instead of starting another.
			cachedTask = MemoryCache.GetOrCreate(cacheKey, entry =>
			{
				entry.SlidingExpiration = TimeSpan.FromMinutes(5);

				return UserTabsController.GetUserDisplayNameServiceLevel(
					OrgItemId,
					AccountId,
					PackageId);
			});

			_userInfo = await cachedTask;
		}
		catch
		{
			// A faulted Task would otherwise stay cached and fail every later load; the reference
			// check removes the entry only if it is still this Task and not a newer one.
			if (cachedTask is not null
				&& ReferenceEquals(MemoryCache.Get(cacheKey), cachedTask))
			{
				MemoryCache.Remove(cacheKey);
			}
		}
	}

	private async Task LoadTabs()
	{
		// The key leaves out the selected tab because the list and its URLs depend only on
		// organization, account and package; the selection is applied later in BuildTabItems.
		var cacheKey = $"DeletedUserTabs_{OrgItemId}_{AccountId}_{PackageId}";
		Task<TabItemUi[]> cachedTask = null;

		try
		{
			cachedTask = MemoryCache.GetOrCreate(cacheKey, entry =>
			{
				entry.SlidingExpiration = TimeSpan.FromMinutes(5);

				return CreateTabs();
			});

			_tabs = await cachedTask;
		}
		catch
		{
			if (cachedTask is not null
				&& ReferenceEquals(MemoryCache.Get(cacheKey), cachedTask))
			{
				MemoryCache.Remove(cacheKey);
			}

			// On failure the header falls back to just the selected tab with its URL.
			_tabs = [CreateTab(SelectedTabType)];
		}

		// Rebuilds the nav and dropdown items from the loaded tabs, this time with URLs and the
		// active tab marked.
		BuildTabItems();
	}

	/// <summary>
	/// Produces the tabs in the order General, Archives, Integrations, AuditLog, where Integrations
	/// appears only when the organization has enabled connections.
	/// </summary>
	private async Task<TabItemUi[]> CreateTabs()
	{
		var items = new List<TabItemUi>
		{
			CreateTab(DeletedUserTabType.General),
			CreateTab(DeletedUserTabType.Archives),
		};

		try
		{
			// If this check throws, the exception is swallowed and the list is returned without
			// Integrations.
			if (await ConnectorsController.HasEnabledConnections(OrgItemId))
			{
				items.Add(CreateTab(DeletedUserTabType.Integrations));
			}
		}
		catch
		{
			// The integrations tab is optional in the header.
		}

		items.Add(CreateTab(DeletedUserTabType.AuditLog));

		return items.ToArray();
	}

	/// <summary>
	/// Key is the enum name, which BuildTabItems and NavigateToTab later compare or parse back to
	/// the enum.
	/// </summary>
	private TabItemUi CreateTab(DeletedUserTabType tab)
	{
		return new TabItemUi
		{
			Key = tab.ToString(),
			Text = LocalizationHelper.Localize(tab),
			Url = UrlInfo.BuildUrl(
				GetControl(tab),
				packageId: PackageId,
				orgItemId: OrgItemId,
				queryParams: AdditionalParams),
		};
	}

	private void BuildTabItems()
	{
		// Before loading, a fixed set without Integrations is used and its items carry no URL.
		var tabs = _tabs ?? new[]
		{
			DeletedUserTabType.General,
			DeletedUserTabType.Archives,
			DeletedUserTabType.AuditLog,
		}.Select(t => new TabItemUi
		{
			Key = t.ToString(),
			Text = LocalizationHelper.Localize(t),
		}).ToArray();

		// Nav URLs stay null until the real tabs exist, so placeholder tabs link nowhere.
		_navTabItems = tabs.Select(t => new NavTabItem
		{
			Text = t.Text,
			Url = _tabs is null ? null : t.Url,
			IsActive = t.Key == SelectedTabType.ToString(),
		}).ToArray();

		// Keys are parsed back to the enum; this works because each Key came from the enum's
		// ToString.
		_mobileTabs = tabs.Select(t => Enum.Parse<DeletedUserTabType>(t.Key))
			.Select(t => new DropdownSelectorItem<DeletedUserTabType>(
				t,
				LocalizationHelper.Localize(t),
				_tabs is null || t == SelectedTabType))
			.ToArray();
	}

	/// <summary>
	/// Nothing happens while the tabs are still loading, when the chosen tab has no item or URL, or
	/// when it is already selected.
	/// </summary>
	private Task NavigateToTab(DeletedUserTabType tab)
	{
		var item = _tabs?.FirstOrDefault(t => t.Key == tab.ToString());

		if (item?.Url is not null && tab != SelectedTabType)
		{
			NavigationManager.NavigateTo(item.Url);
		}

		return Task.CompletedTask;
	}

	private void BackToList()
	{
		// Returns to the deleted-users list of the same package and organization; the account is
		// not passed along.
		NavigationManager.NavigateTo(UrlInfo.BuildUrl(
			Control.SpaceExchangeServer_DeletedUsers,
			packageId: PackageId,
			orgItemId: OrgItemId));
	}

	/// <summary>
	/// Maps each tab to the control that the tab URL opens; any other enum value throws.
	/// </summary>
	private static Control GetControl(DeletedUserTabType tab)
	{
		return tab switch
		{
			DeletedUserTabType.General => Control.SpaceExchangeServer_ViewDeletedUser,
			DeletedUserTabType.Archives => Control.SpaceExchangeServer_DeletedUserArchives,
			DeletedUserTabType.Integrations => Control.SpaceExchangeServer_DeletedUserIntegrations,
			DeletedUserTabType.AuditLog => Control.SpaceExchangeServer_DeletedUserAuditLog,
			_ => throw new ArgumentOutOfRangeException(nameof(tab), tab, null),
		};
	}

	/// <summary>
	/// Adds a leading "#" when the color lacks one and uses a default color when it is null or
	/// empty; for "0A0B0C" the style is "color: #0A0B0C; background: #0A0B0C1F;", where the
	/// appended digits form an eight-digit hex color whose last pair is the alpha channel, giving a
	/// translucent background of the same hue.
	/// </summary>
	private static string ServiceLevelStyle(string color)
	{
		var normalized = string.IsNullOrEmpty(color)
			? "#21B6F8"
			: color.StartsWith('#') ? color : "#" + color;

		return $"color: {normalized}; background: {normalized}1F;";
	}
}
