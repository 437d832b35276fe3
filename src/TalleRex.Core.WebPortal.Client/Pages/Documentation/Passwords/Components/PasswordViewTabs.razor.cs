/*
 * Shows the view tabs for one password, both as nav links and as a mobile dropdown, limited to the
 * tabs the controller returns for the menu's package. The tab list is loaded per UserId and per
 * Menu.Defaults instance. The pending task is stored in IMemoryCache with a five-minute sliding
 * expiration, so later callers with the same key reuse it. A load version discards results from
 * superseded loads. While loading, every enum value appears without links; after a failure only
 * the active tab appears, and a faulted cached task is evicted so that the next parameter set
 * retries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.Linq;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components
{
    public partial class PasswordViewTabs : ComponentBase
    {
        [Parameter]
        public PasswordViewTab ActiveTab { get; set; }

        [Parameter, EditorRequired]
        public int PasswordId { get; set; }

        [Parameter, EditorRequired]
        public int UserId { get; set; }

        [Inject]
        private IMemoryCache MemoryCache { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private MenuSingleton Menu { get; set; }

        [Inject]
        private IViewTabsController ViewTabsController { get; set; }

        private IReadOnlyList<PasswordViewTab> _availableTabs = [];

        private NavTabItem[] _tabItems = [];
        private DropdownSelectorItem<PasswordViewTab>[] _mobileTabs = [];
        private bool _isLoadingTabs = true;
        private int? _loadedUserId;
        /// <summary>
        /// Compared by reference with Menu.Defaults, so a replaced defaults object triggers a
        /// reload even for the same user.
        /// </summary>
        private Lazy<Task<MenuDefaults>> _loadedDefaults;
        private int _tabsLoadVersion;
        private bool _tabsLoaded;

        protected override async Task OnParametersSetAsync()
        {
            var defaults = Menu.Defaults;
            // With the same user and the same defaults, only the items are rebuilt, because
            // ActiveTab or PasswordId may have changed, and these affect IsActive and the URLs.
            if (_loadedUserId == UserId && ReferenceEquals(_loadedDefaults, defaults))
            {
                BuildTabItems();
                return;
            }

            _loadedUserId = UserId;
            _loadedDefaults = defaults;
            var loadVersion = ++_tabsLoadVersion;
            _isLoadingTabs = true;
            _tabsLoaded = false;
            _availableTabs = [];
            BuildTabItems();
            // The key holds the component type, the user and the defaults instance, so a new
            // defaults object never matches entries built from an older one.
            var cacheKey = (typeof(PasswordViewTabs), UserId, defaults);
            Task<List<PasswordViewTab>> tabsTask = null;
            try
            {
                // The Lazy shares a single menu task; the first await here may start it.
                var menu = await defaults.Value;
                if (loadVersion != _tabsLoadVersion)
                {
                    return;
                }

                tabsTask = MemoryCache.GetOrCreate(cacheKey, entry =>
                {
                    entry.SlidingExpiration = TimeSpan.FromMinutes(5);

                    // A missing PackageId is sent as 0.
                    return ViewTabsController.GetPasswordViewTabs(menu.PackageId.GetValueOrDefault());
                });
                var tabs = await tabsTask;
                if (loadVersion != _tabsLoadVersion)
                {
                    return;
                }

                _availableTabs = tabs;
                _isLoadingTabs = false;
                _tabsLoaded = true;
                BuildTabItems();
            }
            catch (Exception ex)
            {
                // The failed task is evicted only if it is still the cached one, so a newer entry
                // is kept; this runs before the version check, so a stale failure is removed from
                // the cache as well.
                if (tabsTask is not null && MemoryCache.Get(cacheKey) == tabsTask)
                {
                    MemoryCache.Remove(cacheKey);
                }

                if (loadVersion != _tabsLoadVersion)
                {
                    return;
                }

                // Clearing these makes the next OnParametersSetAsync reload instead of taking the
                // early return.
                _loadedUserId = null;
                _loadedDefaults = null;
                _isLoadingTabs = false;
                BuildTabItems();
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        private void BuildTabItems()
        {
            // Loading uses all enum values as placeholders, a finished load uses the returned
            // tabs, and a failure falls back to ActiveTab alone so the current page keeps its tab.
            var tabs = _isLoadingTabs
                ? (IReadOnlyList<PasswordViewTab>) Enum.GetValues<PasswordViewTab>()
                : _tabsLoaded
                    ? _availableTabs
                    : [ActiveTab];
            _tabItems = tabs
                .Select(tab => new NavTabItem
                {
                    Text = LocalizationHelper.Localize(tab),
                    IsActive = tab == ActiveTab,
                    Url = _isLoadingTabs ? null : BuildUrl(tab, UserId, PasswordId)
                })
                .ToArray();

            _mobileTabs = tabs
                .Select(tab => new DropdownSelectorItem<PasswordViewTab>(tab, LocalizationHelper.Localize(tab), _isLoadingTabs || tab == ActiveTab))
                .ToArray();
        }

        private Task NavigateToTab(PasswordViewTab tab)
        {
            // Ignores the choice while loading, when it is the active tab, or when it is not in
            // the loaded list; after a failure that list is empty, so no tab navigates.
            if (!_isLoadingTabs && tab != ActiveTab && _availableTabs.Contains(tab))
            {
                NavigationManager.NavigateTo(BuildUrl(tab, UserId, PasswordId));
            }

            return Task.CompletedTask;
        }

        private static string BuildUrl(PasswordViewTab tab, int userId, int passwordId)
        {
            var control = GetControl(tab);

            // The password id goes into the query string, while the user id is passed to
            // UrlInfo.BuildUrl separately.
            var queryParams = new QueryParams
            {
                {QueryParam.DocumentationPasswords_PasswordId, $"{passwordId}"}
            };
            return UrlInfo.BuildUrl(control, userId: userId, queryParams: queryParams);
        }

        private static Control GetControl(PasswordViewTab tab)
        {
            // Every tab shown after loading must map here, because BuildTabItems builds a URL for
            // each one and an unmapped value throws ArgumentOutOfRangeException.
            return tab switch
            {
                PasswordViewTab.General => Control.DocumentationPasswords_View,
                PasswordViewTab.History => Control.DocumentationPasswords_History,
                PasswordViewTab.ShareHistory => Control.DocumentationPasswords_ShareHistory,
                PasswordViewTab.Logs => Control.DocumentationPasswords_Logs,
                PasswordViewTab.Notes => Control.DocumentationPasswords_Notes,
                _ => throw new ArgumentOutOfRangeException(nameof(tab), tab, null)
            };
        }
    }
}
