/*
 * Shows the navigation tabs for one organization user beneath a UserHeader that is given the same
 * three ids. OnInitializedAsync loads the tab list through a memory-cached lookup keyed by
 * organization item, account and package. It maps each entry to a NavTabItem, marking the one that
 * matches SelectedTabType, and picks the tab whose text and URL label the mobile view. The tabs
 * render twice, as a NavTabs strip for desktop and as a dropdown for mobile. Once the tabs are
 * loaded, OnAfterRenderAsync registers a JS click-outside handler on the mobile container that
 * calls OnClickOutside, and DisposeAsync releases it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class UserTabs : ComponentBase, IAsyncDisposable
{
    #region Inject

    [Inject]
    new private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private IMemoryCache MemoryCache { get; set; } = null!;

    [Inject]
    private IUserTabsController UserTabsController { get; set; } = null!;

    #endregion

    #region Parameters

    [Parameter]
    [EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    [EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public int AccountId { get; set; }

    /// <summary>
    /// Compared by its enum name with each tab's Key. When it is not set, its value is the enum's
    /// default.
    /// </summary>
    [Parameter]
    public UserTabType SelectedTabType { get; set; }

    #endregion

    #region Data Loader

    protected override async Task OnInitializedAsync()
    {
        // This is cached per user and package for five minutes, sliding. The Task itself is
        // stored, and a failed load is evicted, so the next load asks the server again.
        var tabItems = await MemoryCache.GetOrCreateLookupAsync(
            $"OrgUserTabs_{OrgItemId}_{AccountId}_{PackageId}",
            () => UserTabsController.GetUserTabs(OrgItemId, AccountId, PackageId));

        // An item is active only when its Key equals the enum name exactly as ToString returns it,
        // so a difference in case leaves the item inactive.
        _navTabItems = tabItems.Select(t => new NavTabItem
        {
            Text = t.Text,
            Url = t.Url,
            IsActive = t.Key == SelectedTabType.ToString()
        }).ToArray();

        // With no match, the first tab labels the mobile view although none is highlighted. An
        // empty list leaves both the text and the URL null.
        var activeTab = _navTabItems.FirstOrDefault(t => t.IsActive) ?? _navTabItems.FirstOrDefault();
        _activeTabText = activeTab?.Text;
        _activeTabUrl = activeTab?.Url;

        _isLoading = false;
        StateHasChanged();
    }

    #endregion

    #region Render

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The header is emitted before the loading check, so it starts its own load at once
        // instead of waiting for the tabs. It receives no EditUserUrl or hide flags, so it shows
        // its mailbox link and actions whenever its own conditions allow.
        __builder.OpenComponent<UserHeader>(0);
        __builder.AddComponentParameter(1, "AccountId", 
Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(AccountId)
);
        __builder.AddComponentParameter(2, "OrgItemId", 
Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrgItemId)
);
        __builder.AddComponentParameter(3, "PackageId", 
Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId)
);
        __builder.CloseComponent();

        if (!_isLoading)
        {
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "user-tabs");
            __builder.AddAttribute(6, "b-6ny6iczyp9");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "user-tabs-desktop");
            __builder.AddAttribute(9, "b-6ny6iczyp9");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.NavTabs.NavTabs>(10);
            __builder.AddComponentParameter(11, "Items", 
Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.NavTabs.NavTabItem[]>(_navTabItems)
);
            __builder.AddComponentParameter(12, "Class", "mb-2");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n        \r\n        ");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "user-tabs-mobile");
            __builder.AddAttribute(16, "b-6ny6iczyp9");
            // Captures the mobile container so the click-outside handler treats clicks inside it,
            // on the trigger or the options, as inside clicks.
            __builder.AddElementReferenceCapture(17, __value => _mobileDropdownRef = __value);
            __builder.OpenElement(18, "a");
            __builder.AddAttribute(19, "class", "user-tabs-mobile-active");
            __builder.AddAttribute(20, "href", _activeTabUrl);
            __builder.AddAttribute(21, "b-6ny6iczyp9");
            __builder.AddContent(22, _activeTabText);
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\r\n            ");
            __builder.OpenElement(24, "button");
            __builder.AddAttribute(25, "type", "button");
            __builder.AddAttribute(26, "class", "user-tabs-mobile-trigger");
            __builder.AddAttribute<MouseEventArgs>(27, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Action(() =>
            {
                ToggleDropdown();
            })));
            __builder.AddAttribute(28, "b-6ny6iczyp9");
            __builder.AddMarkupContent(29, "<i class=\"brilalin-context-menu\" b-6ny6iczyp9></i>");
            __builder.CloseElement();

            if (_isDropdownOpen)
            {
                __builder.OpenElement(30, "div");
                __builder.AddAttribute(31, "class", "user-tabs-mobile-dropdown");
                __builder.AddAttribute(32, "b-6ny6iczyp9");

                // Guards against a null array, although the loading check means _navTabItems is
                // normally set by this point.
                foreach (var item in (_navTabItems ?? Array.Empty<NavTabItem>()))
                {
                    __builder.OpenElement(33, "a");
                    __builder.AddAttribute(34, "class", "user-tabs-mobile-option " + (
                        
item.IsActive ? "active" : ""
                        
));
                    __builder.AddAttribute(35, "href", item.Url);
                    // Closing the dropdown on click hides it, while the link's href carries out
                    // the navigation.
                    __builder.AddAttribute<MouseEventArgs>(36, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>((object)this, new Action(() =>
                    {
                        CloseDropdown();
                    })));
                    __builder.AddAttribute(37, "b-6ny6iczyp9");
                    __builder.AddContent(38, item.Text);
                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }

            __builder.CloseElement();
            __builder.CloseElement();
        }

    }


    #endregion

    #region UI Helpers

    /// <summary>
    /// Called from JS when a click lands outside the mobile container. StateHasChanged is needed
    /// because this call does not come through a Blazor event.
    /// </summary>
    [JSInvokable]
    public void OnClickOutside()
    {
        if (_isDropdownOpen)
        {
            _isDropdownOpen = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Invoked through an EventCallback, so the re-render happens automatically.
    /// </summary>
    private void ToggleDropdown()
    {
        _isDropdownOpen = !_isDropdownOpen;
    }

    private void CloseDropdown()
    {
        _isDropdownOpen = false;
    }

    #endregion

    #region Dispose and Cleanup

    /// <summary>
    /// Sets _isDisposed before the awaited JS calls so that a pending OnAfterRenderAsync can detect
    /// disposal. Clearing the handler makes a repeat call skip the JS part.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _isDisposed = true;

        if (_clickOutsideHandler != null)
        {
            try
            {
                await _clickOutsideHandler.InvokeVoidAsync("dispose");
                await _clickOutsideHandler.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // The javascript runtime is disconnected.
                // The handler is already stale, so disposal isn't needed.
            }

            _clickOutsideHandler = null;
        }

        _dotNetRef?.Dispose();
    }

    #endregion

    #region Fields

    private bool _isLoading = true;
    private NavTabItem[]? _navTabItems;
    private bool _isDropdownOpen;
    private string? _activeTabText;
    private string? _activeTabUrl;
    private ElementReference _mobileDropdownRef;
    /// <summary>
    /// Also serves as the marker that registration has happened, since OnAfterRenderAsync registers
    /// only while this is null.
    /// </summary>
    private IJSObjectReference? _clickOutsideHandler;
    private DotNetObjectReference<UserTabs>? _dotNetRef;
    private bool _isDisposed;

    #endregion

    /// <summary>
    /// Registers after the first render with loaded tabs. Later renders skip registration because
    /// the handler is no longer null.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }

            if (!_isLoading && _clickOutsideHandler == null)
            {
                _dotNetRef = DotNetObjectReference.Create(this);
                _clickOutsideHandler = await CommonJs.InitMenuClickOutside(
                    _mobileDropdownRef,
                    isMenuPositionFixed: false,
                    dotNetRef: _dotNetRef);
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
            // Recording the disposal makes every later render return before touching JS interop.
            _isDisposed = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }
}
