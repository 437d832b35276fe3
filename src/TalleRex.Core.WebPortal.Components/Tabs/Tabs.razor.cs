namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// Display a tab navigation bar. There are multiple way to use this component.
/// It takes 2 main parameters Items and Content, each one are render fragment.
/// Items can be TabList, TabLink, TabDropdownList or, full customizable components.
/// Content is a TabsContent.
/// </summary>
public partial class Tabs<T> : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Toggled by the burger item, cleared by clicks inside the open menu or by the JS
    /// click-outside callback.
    /// </summary>
    private bool _isVisibleMobileMenu;
    private ElementReference _mobileMenuRef;
    /// <summary>
    /// DotNet reference for JS interop.
    /// </summary>
    private DotNetObjectReference<Tabs<T>> _dotNetRef; 
    /// <summary>
    /// Reference to the JS object that handles the click outside of the mobile menu.
    /// </summary>
    private IJSObjectReference _clickOutsideHandler;
    /// <summary>
    /// Flag to prevent calling JS interop methods after component disposal.
    /// </summary>
    private bool _isDisposed;
    
    /// <summary>
    /// CSS classes to add to the container of the component.
    /// </summary>
    [Parameter] public string Class { get; set; } = "nav-tabs";
    
    /// <summary>
    /// Tab items, ie: the navigation part.
    /// </summary>
    [Parameter] public RenderFragment Items { get; set; }
    
    /// <summary>
    /// Tab extra content, ie: a CTA button. 
    /// </summary>
    [Parameter] public RenderFragment HeaderContent { get; set; }

    /// <summary>
    /// Tab content container.
    /// </summary>
    [Parameter] public RenderFragment Content { get; set; }
    
    /// <summary>
    /// Tab child contents, for customized usage only.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }
    
    /// <summary>
    /// Tab component render behavior.
    /// </summary>
    [Parameter] public TabsRenderMode RenderMode { get; set; }

    /// <summary>
    /// Current selected tab id.
    /// </summary>
    [Parameter] public T SelectedTabId { get; set; }
    
    /// <summary>
    /// Current selected tab id change event.
    /// </summary>
    [Parameter] public EventCallback<T> SelectedTabIdChanged { get; set; }

    /// <summary>
    /// Added to the wrapper around the nav lists; only rendered when Items is set.
    /// </summary>
    [Parameter] public string ContainerClass { get; set; }

    [Parameter] public string ContentClass { get; set; }

    /// <summary>
    /// Enable the mobile mode.
    /// </summary>
    [Parameter] public bool? EnableMobileMode { get; set; }

    /// <summary>
    /// Used once, on first render, to hook the click-outside listener on the mobile menu element.
    /// </summary>
    [Inject] private CommonJS CommonJs { get; set; }
    
    /// <summary>
    /// Ids registered by children; null ids and duplicates are never added, so each list holds
    /// unique non-null ids.
    /// </summary>
    private List<T> _tabItems = new List<T>();
    private List<T> _tabPanels = new List<T>();

    internal void NotifyTabInitialized(T tabId)
    {
        if (tabId != null && !_tabItems.Contains(tabId))
        {
            _tabItems.Add(tabId);
        }
    }

    internal void NotifyTabPanelInitialized(T tabId)
    {
        if (tabId != null && !_tabPanels.Contains(tabId))
        {
            _tabPanels.Add(tabId);
        }
    }

    /// <summary>
    /// List.Remove drops the first match; since duplicates are never added, that is the only one.
    /// </summary>
    internal void NotifyTabPanelRemoved(T tabId)
    {
        if (tabId != null && _tabPanels.Contains(tabId))
        {
            _tabPanels.Remove(tabId);
        }
    }

    internal void ToggleMobileMenu()
    {
        _isVisibleMobileMenu = !_isVisibleMobileMenu;
    }

    internal void HideMobileMenu()
    {
        _isVisibleMobileMenu = false;
    }

    /// <summary>
    /// The local field is set first so this component re-renders with the new id even if the parent
    /// does not bind back.
    /// </summary>
    public Task SelectTab(T tabId)
    {
        SelectedTabId = tabId;

        // Not awaited: the re-render below does not wait for the parent's handler, and its
        // exceptions are not observed here.
        SelectedTabIdChanged.InvokeAsync(tabId);
        
        return InvokeAsync(StateHasChanged);
    }
    
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The menu element reference is only valid after the first render, and only exists when
        // EnableMobileMode is true.
        if (firstRender)
        {
            // Initialize the click outside handler only if mobile mode is enabled and component is not disposed.
            if (EnableMobileMode == true && !_isDisposed)
            {
                try
                {
                    // Store the DotNetObjectReference so we can dispose it later.
                    _dotNetRef = DotNetObjectReference.Create(this);
                    // Passing false and the object reference lets JS call OnClickOutside; both
                    // references are released in DisposeAsync.
                    _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_mobileMenuRef, false, _dotNetRef);
                    // Disposal may have run while the interop call was pending.
                    if (_isDisposed)
                    {
                        await DisposeAsync();
                    }
                }
                catch (ObjectDisposedException)
                {
                    // Component was disposed while we were initializing JS
                    _isDisposed = true;
                }
            }
        }
        
        // If the interop call throws anything other than ObjectDisposedException, this base call
        // is skipped and the exception propagates.
        await base.OnAfterRenderAsync(firstRender);
    }
    
    /// <summary>
    /// Called from JavaScript when a click occurs outside the mobile menu.
    /// </summary>
    [JSInvokable]
    public void OnClickOutside()
    {
        // Guard avoids a re-render for every outside click while the menu is already closed.
        if (_isVisibleMobileMenu)
        {
            _isVisibleMobileMenu = false;
            StateHasChanged();
        }
    }
    
    /// <summary>
    /// Disposes the JS handler and the DotNetObjectReference.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Set first so a first-render initialisation still in flight will not create a new handler
        // afterwards.
        _isDisposed = true;
        
        // Dispose the JS event listener (handles JSDisconnectedException and ObjectDisposedException internally)
        if (_clickOutsideHandler != null)
        {
            try
            {
                // The JS side gets a chance to remove its listener before the object reference
                // itself is released.
                await _clickOutsideHandler.InvokeVoidAsync("dispose");
                await _clickOutsideHandler.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // Circuit is gone, nothing to do - browser will clean up JS
            }
            catch (ObjectDisposedException)
            {
                // Handler was already disposed
            }
            // Cleared even when disposal failed, so a repeated DisposeAsync never touches the
            // handler twice.
            _clickOutsideHandler = null;
        }
        
        // Dispose the DotNetObjectReference (no await needed - not async)
        _dotNetRef?.Dispose();
        // Releasing the reference after the JS listener stops JS from calling back into a disposed
        // component.
        _dotNetRef = null;
    }
}
