/*
 * Wraps the RDS server edit pages in a tabbed layout inside MainLayout and requires an authorized
 * user. It reads the active tab from the last URL path segment and the server id from the "id"
 * query value, and reads them again on every navigation. From that state it renders desktop nav
 * tabs, a mobile active-tab link with a toggleable dropdown, and then the routed page body. After
 * rendering, it registers a JavaScript click-outside handler on the mobile container so that
 * outside clicks can close the dropdown. DisposeAsync releases that handler together with the
 * navigation subscription.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    public class EditServerLayout : LayoutComponentBase, IAsyncDisposable
    {
        #region Fields

        /// <summary>
        /// Set by DisposeAsync, or when the JS call throws ObjectDisposedException; it stops
        /// further handler setup and selects the short path in DisposeAsync.
        /// </summary>
        private bool _isDisposed;
        private EditTabs _activeTab = EditTabs.General;
        /// <summary>
        /// Null when the query has no "id" or its value is not an integer; every tab URL carries
        /// this value.
        /// </summary>
        private int? _identity;
        private bool _isTabsDropdownOpen;
        private ElementReference _tabsDropdownRef;
        /// <summary>
        /// Stays null until a JS setup call succeeds, so OnAfterRenderAsync keeps retrying on later
        /// renders until it does.
        /// </summary>
        private IJSObjectReference? _tabsClickOutsideHandler;
        private DotNetObjectReference<EditServerLayout>? _tabsDotNetRef;

        #endregion

        #region Properties

        [Inject]
        protected NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        protected CommonJS CommonJs { get; set; } = null!;

        #endregion

        #region Overrides

        protected override void OnInitialized()
        {
            // Runs before the first render so the page container and the tabs already reflect the
            // current URL.
            UpdateFromUrl();
            // Both branches of DisposeAsync remove this subscription.
            NavigationManager.LocationChanged += OnLocationChanged;
            base.OnInitialized();
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // The previous tab is kept so that a re-render is requested only when navigation
            // actually changes the tab, even though the dropdown is closed on every navigation.
            var prev = _activeTab;
            UpdateFromUrl();
            _isTabsDropdownOpen = false;

            if (prev != _activeTab)
            {
                // InvokeAsync queues StateHasChanged on the component's dispatcher, because this
                // runs from an event handler rather than a lifecycle method.
                InvokeAsync(StateHasChanged);
            }
        }

        private void UpdateFromUrl()
        {
            var uri = new Uri(NavigationManager.Uri);

            var path = uri.AbsolutePath.TrimEnd('/');
            // For "/x/edit/" the trim gives "/x/edit" and the segment is "edit"; a path without
            // '/' yields the whole path, because LastIndexOf returns -1 and adding 1 gives 0.
            var lastSegment = path[(path.LastIndexOf('/') + 1)..];

            // Each tab except NotSet is compared by its control's Name against the segment,
            // ignoring case.
            _activeTab = Enum.GetValues<EditTabs>()
                             .Where(t => t != EditTabs.NotSet)
                             .FirstOrDefault(t => string.Equals(GetControl(t).Name, lastSegment, StringComparison.OrdinalIgnoreCase));

            if (_activeTab == EditTabs.NotSet)
            {
                // A URL whose segment matches no tab falls back to General.
                _activeTab = EditTabs.General;
            }

            var queryParams = System.Web.HttpUtility.ParseQueryString(uri.Query);
            // For "?id=42" this gives 42, while "?id=abc" or a missing id gives null.
            _identity = int.TryParse(queryParams["id"], out var id) ? id : null;
        }

        private static Control GetControl(EditTabs currentTab)
        {
            // Any unlisted value, NotSet included, maps to the edit page, the same control that
            // General uses.
            return currentTab switch
            {
                EditTabs.General => Control.RDSServers_Index_Edit,
                EditTabs.Browse => Control.RDSServers_Index_BrowseApplication,
                EditTabs.Installed => Control.RDSServers_Index_InstalledApplication,
                EditTabs.Updates => Control.RDSServers_Index_ApplicationUpdates,
                _ => Control.RDSServers_Index_Edit
            };
        }
        private string GetTabPage(EditTabs tab)
        {
            var control = GetControl(tab);

            // A null _identity turns into an empty string through Nullable.ToString.
            var queryParams = new QueryParams
            {
                { QueryParam.Id, _identity.ToString() }
            };

            return UrlInfo.BuildUrl(control, queryParams: queryParams);
        }

        /// <summary>
        /// Gets the tab pages.
        /// </summary>
        /// <returns>The tab pages.</returns>
        private NavTabItem[] GetTabs()
        {
            // Builds one item per EditTabs value except NotSet; only the item equal to _activeTab
            // is marked active.
            return Enum.GetValues<EditTabs>()
                .Where(x => x != EditTabs.NotSet)
                .Select(x => new NavTabItem
                {
                    Text = LocalizationHelper.Localize(x),
                    IsActive = x == _activeTab,
                    Url = GetTabPage(x)
                })
                .ToArray();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This check runs after every render, not only the first, so a setup that failed on a
            // disconnected circuit is attempted again later.
            if (!_isDisposed && _tabsClickOutsideHandler == null)
            {
                // ??= keeps one .NET reference across repeated attempts instead of creating a new
                // one each time.
                _tabsDotNetRef ??= DotNetObjectReference.Create(this);

                try
                {
                    var handler = await CommonJs.InitMenuClickOutside(_tabsDropdownRef, false, _tabsDotNetRef);
                    // The layout can be disposed while the JS call is awaited, so a handler that
                    // arrives late is disposed on both the JS and .NET side instead of being
                    // stored.
                    if (_isDisposed)
                    {
                        if (handler != null)
                        {
                            await handler.InvokeVoidAsync("dispose");
                            await handler.DisposeAsync();
                        }
                    }
                    else
                    {
                        _tabsClickOutsideHandler = handler;
                    }
                }
                catch (ObjectDisposedException)
                {
                    // Marking the layout disposed stops later renders from retrying.
                    _isDisposed = true;
                }
                catch (JSDisconnectedException)
                {
                }
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// JavaScript calls this through _tabsDotNetRef; a re-render is requested only when the
        /// dropdown was actually open.
        /// </summary>
        [JSInvokable]
        public void OnClickOutside()
        {
            if (_isTabsDropdownOpen)
            {
                _isTabsDropdownOpen = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Builds the markup of the layout.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rds-server-edit");
            builder.OpenComponent<PageContainerExt>(2);
            // The page container receives the control of the active tab, so it follows tab changes
            // read from the URL.
            builder.AddComponentParameter(3, "Control", GetControl(_activeTab));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the content of the page container: the tabs and the body.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        private void BuildPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rds-server-tabs");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "rds-server-tabs-desktop");
            builder.OpenComponent<NavTabs>(4);
            // GetTabs builds a new array on each call, and this render calls it four times.
            builder.AddComponentParameter(5, "Items", GetTabs());
            builder.AddComponentParameter(6, "Class", "mb-2");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "rds-server-tabs-mobile");
            // This element is the one handed to InitMenuClickOutside, so outside-click detection
            // covers the active link, the trigger button and the dropdown.
            builder.AddElementReferenceCapture(9, value => _tabsDropdownRef = value);

            builder.OpenElement(10, "a");
            builder.AddAttribute(11, "class", "rds-server-tabs-mobile-active");
            // The active link and its text fall back to the first tab when none is active.
            builder.AddAttribute(12, "href", GetActiveTabUrl(GetTabs()));
            builder.AddContent(13, GetActiveTabText(GetTabs()));
            builder.CloseElement();

            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", "rds-server-tabs-mobile-trigger");
            // An EventCallback from this component re-renders it after the toggle, so the dropdown
            // appears or disappears without an explicit StateHasChanged.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleTabsDropdown));
            builder.AddMarkupContent(18, "<i class=\"brilalin-context-menu\"></i>");
            builder.CloseElement();

            // The option list exists in the markup only while the dropdown is open.
            if (_isTabsDropdownOpen)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "rds-server-tabs-mobile-dropdown");

                foreach (var tab in GetTabs())
                {
                    builder.OpenElement(21, "a");
                    builder.AddAttribute(22, "class", "rds-server-tabs-mobile-option " + (tab.IsActive ? "active" : ""));
                    builder.AddAttribute(23, "href", tab.Url);
                    // Closing on click hides the list right away; the navigation that follows also
                    // closes it through OnLocationChanged.
                    builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseTabsDropdown));
                    builder.AddContent(25, tab.Text);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            // Body is the routed edit page, placed below the tab strip.
            builder.AddContent(26, Body);
        }

        private void ToggleTabsDropdown()
        {
            _isTabsDropdownOpen = !_isTabsDropdownOpen;
        }

        /// <summary>
        /// Closes the active tab dropdown.
        /// </summary>
        private void CloseTabsDropdown()
        {
            _isTabsDropdownOpen = false;
        }

        private static string? GetActiveTabUrl(NavTabItem[] tabs)
        {
            // Gives null for an empty array, so the href and the text are then null.
            var active = Array.Find(tabs, t => t.IsActive) ?? (tabs.Length > 0 ? tabs[0] : null);
            return active?.Url;
        }

        private static string? GetActiveTabText(NavTabItem[] tabs)
        {
            var active = Array.Find(tabs, t => t.IsActive) ?? (tabs.Length > 0 ? tabs[0] : null);
            return active?.Text;
        }

        #endregion

        public async ValueTask DisposeAsync()
        {
            // A layout already marked disposed, possibly by a failed handler setup, still
            // unsubscribes from navigation events and releases the .NET reference but skips the
            // JavaScript cleanup.
            if (_isDisposed)
            {
                NavigationManager.LocationChanged -= OnLocationChanged;
                _tabsDotNetRef?.Dispose();
                return;
            }

            // The flag is set before any await, so an OnAfterRenderAsync still awaiting its JS
            // call disposes the handler it receives instead of storing it.
            _isDisposed = true;
            NavigationManager.LocationChanged -= OnLocationChanged;

            try
            {
                if (_tabsClickOutsideHandler != null)
                {
                    // The handler's own "dispose" function runs before the .NET side reference is
                    // released.
                    await _tabsClickOutsideHandler.InvokeVoidAsync("dispose");
                    await _tabsClickOutsideHandler.DisposeAsync();
                    _tabsClickOutsideHandler = null;
                }
            }
            catch (JSDisconnectedException)
            {
            }

            // Released last so that JavaScript can no longer call OnClickOutside.
            _tabsDotNetRef?.Dispose();
        }
    }
}
