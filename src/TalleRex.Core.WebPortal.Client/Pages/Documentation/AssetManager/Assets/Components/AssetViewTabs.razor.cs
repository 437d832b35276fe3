/*
 * Renders the asset view tabs twice from one tab list, as a desktop tab strip and as a mobile
 * dropdown. On initialization it first shows every tab value as a placeholder with no links. It
 * then loads the user's available tabs through a memory cache keyed by component type, user and
 * menu defaults, and rebuilds the items. If loading fails, the cached task is evicted, an error
 * toast is shown, and only the active tab remains. Picking a dropdown entry navigates to a URL
 * built from that tab's control, the user id and the asset id.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Menu;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

public class AssetViewTabs : ComponentBase
{
    [Inject] private IMemoryCache MemoryCache { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IViewTabsController ViewTabsController { get; set; } = null!;

    [Parameter] public AssetViewTab ActiveTab { get; set; }
    [Parameter, EditorRequired] public int AssetId { get; set; }
    [Parameter, EditorRequired] public int UserId { get; set; }

    private IReadOnlyList<AssetViewTab> _availableTabs = [];
    private NavTabItem[] _tabItems = [];
    private DropdownSelectorItem<AssetViewTab>[] _mobileTabs = [];
    private bool _tabsLoaded;
    private bool _isLoadingTabs = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "aria-label", this.Localize("AssetTabs"));
        // When not loading, null concatenates as an empty string, so the class is the base name
        // plus a trailing space.
        builder.AddAttribute(2, "class", "asset-view-tabs " + (_isLoadingTabs ? "asset-view-tabs--loading" : null));
        builder.AddAttribute(3, "aria-busy", _isLoadingTabs ? "true" : "false");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "asset-view-tabs-desktop");
        builder.OpenComponent<NavTabs>(6);
        builder.AddComponentParameter(7, "Items", _tabItems);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "asset-view-tabs-mobile");
        builder.OpenComponent<DropdownSelector<AssetViewTab>>(10);
        builder.AddComponentParameter(11, "Items", (IReadOnlyList<DropdownSelectorItem<AssetViewTab>>)_mobileTabs);
        builder.AddComponentParameter(12, "SelectedValue", ActiveTab);
        builder.AddComponentParameter(13, "SelectedValueChanged", EventCallback.Factory.Create<AssetViewTab>(this, NavigateToTab));
        builder.AddComponentParameter(14, "Class", "asset-view-tabs-selector");
        // && binds tighter than ||, so the dropdown is disabled while loading or after a
        // successful load that returned no tabs; after a failed load it stays enabled and holds
        // only the active tab.
        builder.AddComponentParameter(15, "Disabled", _isLoadingTabs || _tabsLoaded && _availableTabs.Count == 0);
        builder.AddComponentParameter(16, "HideCheckmarks", false);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Built before the first await so the first render already has the placeholder items.
        BuildTabItems();

        var cacheKey = (typeof(AssetViewTabs), UserId, Menu.Defaults);
        Task<List<AssetViewTab>>? tabsTask = null;

        try
        {
            var menu = await Menu.Defaults.Value;
            // The Task itself is cached, so a later instance with the same key awaits that same
            // request or its finished result instead of calling the controller again; each access
            // restarts the five-minute sliding window.
            tabsTask = MemoryCache.GetOrCreate(cacheKey, entry =>
            {
                // Keep data cached for 5 minutes
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                // A null PackageId is sent as 0.
                return ViewTabsController.GetAssetViewTabs(menu.PackageId.GetValueOrDefault());
            })!;
            _availableTabs = await tabsTask;
            _tabsLoaded = true;
        }
        catch (Exception ex)
        {
            // Evicts only if the cache still holds this exact task, so a faulted task is not
            // served for five minutes and an entry stored by another instance is kept; if the menu
            // await threw, tabsTask is null and nothing is removed.
            if (tabsTask != null && MemoryCache.Get(cacheKey) == tabsTask)
            {
                MemoryCache.Remove(cacheKey);
            }

            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on both success and failure, so the placeholders are always replaced once
            // OnInitializedAsync finishes and the component re-renders.
            _isLoadingTabs = false;
            BuildTabItems();
        }
    }

    private void BuildTabItems()
    {
        // Three cases: while loading, every enum value; after success, the loaded tabs; after
        // failure, only ActiveTab.
        var tabs = _isLoadingTabs
            ? Enum.GetValues<AssetViewTab>()
            : _tabsLoaded
                ? _availableTabs
                : [ActiveTab];

        _tabItems = tabs
            .Select(tab => new NavTabItem
            {
                Text = tab.Localize(),
                IsActive = tab == ActiveTab,
                Url = _isLoadingTabs ? null : BuildUrl(tab, UserId, AssetId)
            })
            .ToArray();

        _mobileTabs = tabs
            .Select(tab => new DropdownSelectorItem<AssetViewTab>(
                tab,
                tab.Localize(),
                _isLoadingTabs || tab == ActiveTab))
            .ToArray();
    }

    private Task NavigateToTab(AssetViewTab tab)
    {
        // Ignores picks made while loading, re-picks of the current tab and tabs outside the
        // loaded list; after a failed load that list is empty, so this never navigates.
        if (!_isLoadingTabs && tab != ActiveTab && _availableTabs.Contains(tab))
        {
            NavigationManager.NavigateTo(BuildUrl(tab, UserId, AssetId));
        }

        return Task.CompletedTask;
    }

    private static string BuildUrl(AssetViewTab tab, int userId, int assetId)
    {
        var control = GetControl(tab);
        // The asset id travels as the Id query parameter, and the user id goes to UrlInfo
        // separately.
        var queryParams = new QueryParams
        {
            { QueryParam.Id, $"{assetId}" }
        };

        return UrlInfo.BuildUrl(control, userId, queryParams: queryParams);
    }

    private static Control GetControl(AssetViewTab tab)
    {
        // Any tab value not listed here throws, including values returned by the controller.
        return tab switch
        {
            AssetViewTab.General => Control.DocumentationAssetManager_AssetEditGeneral,
            AssetViewTab.Passwords => Control.DocumentationAssetManager_AssetEditPasswords,
            AssetViewTab.Certificates => Control.DocumentationAssetManager_AssetEditCertificates,
            AssetViewTab.Notes => Control.DocumentationAssetManager_AssetEditNotes,
            AssetViewTab.Photos => Control.DocumentationAssetManager_AssetEditPhotos,
            AssetViewTab.Documents => Control.DocumentationAssetManager_AssetEditDocuments,
            AssetViewTab.Predecessors => Control.DocumentationAssetManager_AssetEditPredecessors,
            AssetViewTab.Logs => Control.DocumentationAssetManager_AssetEditLogs,
            _ => throw new ArgumentOutOfRangeException(nameof(tab), tab, null)
        };
    }
}
