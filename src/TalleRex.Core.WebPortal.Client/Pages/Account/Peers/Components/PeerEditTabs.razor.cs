/*
 * Renders the tab strip for editing a peer, with a mobile dropdown that closes when the user
 * clicks outside it. OnInitializedAsync builds the tab list and picks the label shown for the
 * active tab. After the first render, a JS click-outside handler is registered with a .NET
 * reference, and the script calls back into OnClickOutside. DisposeAsync tears down the JS handler
 * and then the .NET reference, and the _isDisposed flag stops setup that finishes late.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;

public partial class PeerEditTabs : ComponentBase, IAsyncDisposable
{
	[Inject]
	private CommonJS CommonJs { get; set; } = null!;

	[Inject]
	private IPeersLocationsController PeersLocationsController { get; set; } = null!;

	private NavTabItem[]? _tabItems;

	private bool _isDropdownOpen;
	private string? _activeTabText;
	private ElementReference _mobileDropdownRef;
	private IJSObjectReference? _clickOutsideHandler;
	private DotNetObjectReference<PeerEditTabs>? _dotNetRef;

	// Flag to prevent JSInterop operations after component is disposed
	private bool _isDisposed;

	[Parameter]
	public PeerEditTab ActiveTab { get; set; }

	[Parameter, EditorRequired]
	public int PeerId { get; set; }

	[Parameter, EditorRequired]
	public int UserId { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// The general settings tab is always added, so the list is never empty.
		List<NavTabItem> tabs =
		[
			new NavTabItem
			{
				Text = LocalizationHelper.Localize(PeerEditTab.GeneralSettings),
				IsActive = ActiveTab == PeerEditTab.GeneralSettings,
				Url = UrlInfo.BuildUrl(Control.UserPeers_Edit, UserId, queryParams: new QueryParams { { QueryParam.PeerId, $"{PeerId}" } })
			}
		];

		// Short-circuit evaluation means the quota request is made only when both ids are
		// positive.
		if (PeerId > 0 && UserId > 0 && await PeersLocationsController.CheckOrganizationLocationsQuota(UserId))
		{
			tabs.Add(new NavTabItem
			{
				Text = LocalizationHelper.Localize(PeerEditTab.LocationsAccess),
				IsActive = PeerEditTab.LocationsAccess == ActiveTab,
				Url = UrlInfo.BuildUrl(Control.UserPeers_Locations, UserId, queryParams: new QueryParams { { QueryParam.PeerId, $"{PeerId}" } })
			});
		}

		_tabItems = tabs.ToArray();
		// If ActiveTab matches no built tab, for example LocationsAccess when the quota check
		// failed, the first tab's text is shown instead.
		NavTabItem activeTab = _tabItems.FirstOrDefault(tab => tab.IsActive) ?? _tabItems.First();
		_activeTabText = activeTab.Text;

		await base.OnInitializedAsync();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		try
		{
			if (!_isDisposed && firstRender)
			{
				_dotNetRef = DotNetObjectReference.Create(this);
				// The returned JS object owns the outside-click listener, and DisposeAsync must
				// release it.
				_clickOutsideHandler = await CommonJs.InitMenuClickOutside(_mobileDropdownRef, dotNetRef: _dotNetRef);
				// Disposal may have run while the setup call was pending, so release the handler
				// that arrived afterwards.
				if (_isDisposed)
				{
					await DisposeAsync();
				}
			}
		}
		catch (ObjectDisposedException)
		{
			// Treat an ObjectDisposedException during setup as disposal so later JS work is
			// skipped.
			_isDisposed = true;
		}

		await base.OnAfterRenderAsync(firstRender);
	}

	[JSInvokable]
	public void OnClickOutside()
	{
		if (_isDropdownOpen)
		{
			_isDropdownOpen = false;
			// This is called from JS rather than from a Blazor event handler, so a re-render must
			// be requested explicitly.
			StateHasChanged();
		}
	}

	private void ToggleDropdown()
	{
		_isDropdownOpen = !_isDropdownOpen;
	}

	private void CloseDropdown()
	{
		_isDropdownOpen = false;
	}

	public async ValueTask DisposeAsync()
	{
		_isDisposed = true;

		if (_clickOutsideHandler is not null)
		{
			try
			{
				// The handler's own dispose removes its listener before the JS object reference
				// itself is released.
				await _clickOutsideHandler.InvokeVoidAsync("dispose");
				await _clickOutsideHandler.DisposeAsync();
			}
			catch (JSDisconnectedException) { }

			// Clearing the field makes a repeated DisposeAsync skip the JS calls.
			_clickOutsideHandler = null;
		}

		_dotNetRef?.Dispose();
	}
}
