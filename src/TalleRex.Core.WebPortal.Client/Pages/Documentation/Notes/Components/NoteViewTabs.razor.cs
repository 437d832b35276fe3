/*
 * Shows a note's view tabs, filtered by the current user's permissions, both as nav links and as
 * mobile dropdown items. A load runs on every parameter set and whenever a
 * MenuDefaultsChangedEvent arrives on the bus. Each load takes a new version number so that
 * superseded runs stop, and it restarts if UserId or the menu defaults object changes during an
 * await. Tab lists come from TabsState's cache or from the view-tabs controller for the menu
 * package. Dispose bumps the version so pending loads drop their results.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;

using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.NavTabs;

using TalleRex.Core.WebPortal.Controllers;

using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Menu;

using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;

/// <summary>
/// Renders based note tabs according to user access and default menu package.
/// </summary>
public partial class NoteViewTabs : IDisposable
{
    private IReadOnlyList<NoteViewTab> _availableTabs = Array.Empty<NoteViewTab>();
    private NavTabItem[] _tabItems = Array.Empty<NavTabItem>();
    private DropdownSelectorItem<NoteViewTab>[] _mobileTabs = Array.Empty<DropdownSelectorItem<NoteViewTab>>();

    /// <summary>
    /// Incremented by each load and by Dispose; a load whose captured number no longer matches has
    /// been superseded and must not touch state.
    /// </summary>
    private int _loadVersion;
    private bool _disposed;
    /// <summary>
    /// Starts true so navigation stays blocked until the first load finishes.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Gets or sets active tab.
    /// </summary>
    [Parameter]
    public NoteViewTab ActiveTab { get; set; }

    /// <summary>
    /// Gets or sets note id.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public int NoteId { get; set; }

    /// <summary>
    /// Gets or sets user id.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public int UserId { get; set; }

    [Inject] private ComponentBus Bus { get; set; }
    [Inject] private NoteViewTabsState TabsState { get; set; }
    [Inject] private AuthStateProvider AuthState { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IViewTabsController ViewTabsController { get; set; }

    /// <summary>
    /// Subscribe for menu defaults change events.
    /// </summary>
    protected override void OnInitialized()
    {
        Bus.Subscribe<MenuDefaultsChangedEvent>(OnMenuDefaultsChanged);
    }

    /// <summary>
    /// Loads tab access information for current user and note id.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        return LoadTabsAsync();
    }

    /// <summary>
    /// Reloads tab access when menu defaults change.
    /// </summary>
    private Task OnMenuDefaultsChanged(MessageArgs message, CancellationToken cancellationToken)
    {
        // The load clears the tabs synchronously before its first await, so the first
        // StateHasChanged renders the empty loading state and the second renders the result.
        return InvokeAsync(async () =>
        {
            if (_disposed) return;

            var loadTask = LoadTabsAsync();
            StateHasChanged();
            await loadTask;

            if (!_disposed)
            {
                StateHasChanged();
            }
        });
    }

    private async Task LoadTabsAsync()
    {
        if (_disposed) return;

        // Claiming a new version invalidates any earlier load that is still awaiting. Clearing the
        // tabs first keeps stale tabs from showing while the new set loads.
        var loadVersion = ++_loadVersion;
        _isLoading = true;

        _availableTabs = Array.Empty<NoteViewTab>();
        BuildTabItems();

        try
        {
            // The loop repeats only when UserId or Menu.Defaults changed across an await; every
            // other path returns.
            while (IsCurrentLoad(loadVersion))
            {
                // Keep the captured identity stable across the await below.
                // If UserId/Menu changed meanwhile, restart against the latest values.
                var screenUserId = UserId;
                var menuDefaults = Menu.Defaults;

                try
                {
                    var user = await AuthState.GetCurrentUser();
                    // An unauthenticated user leaves the tab list empty.
                    if (!IsCurrentLoad(loadVersion) || !user.IsAuthenticated) return;
                    if (!IsStillCurrentRequest(screenUserId, menuDefaults)) continue;

                    // A cache hit for the same menu defaults, user id and user is applied without
                    // awaiting the menu.
                    if (TabsState.TryGet(menuDefaults, screenUserId, user, out var cachedTabs))
                    {
                        ApplyTabs(cachedTabs, user);
                        return;
                    }

                    // Menu.Defaults is a Lazy<Task<MenuDefaults>>, so awaiting Value starts or
                    // joins the shared menu load.
                    var defaults = await menuDefaults.Value;
                    var menu = defaults;

                    if (!IsCurrentLoad(loadVersion)) return;
                    if (!IsStillCurrentRequest(screenUserId, menuDefaults)) continue;

                    // A missing PackageId is sent as 0.
                    var tabs = await TabsState.GetOrLoadAsync(menuDefaults, screenUserId, user,
                        () => ViewTabsController.GetNoteViewTabs(menu.PackageId ?? 0));

                    if (!IsCurrentLoad(loadVersion)) return;
                    if (!IsStillCurrentRequest(screenUserId, menuDefaults)) continue;

                    // The user is compared by reference. If the auth state yields a different
                    // object after the awaits, the loop restarts so permissions are checked
                    // against that user.
                    var refreshedUser = await AuthState.GetCurrentUser();
                    if (!IsCurrentLoad(loadVersion) || !refreshedUser.IsAuthenticated) return;
                    if (!IsStillCurrentRequest(screenUserId, menuDefaults) || !ReferenceEquals(user, refreshedUser)) continue;

                    ApplyTabs(tabs, refreshedUser);
                    return;
                }
                catch (Exception exception)
                {
                    // A failure in a superseded load is dropped or retried; only the current
                    // request shows a 5-second toast, and the tabs stay empty.
                    if (!IsCurrentLoad(loadVersion)) return;
                    if (!IsStillCurrentRequest(screenUserId, menuDefaults)) continue;

                    await ErrorHelper.ToastError(Js, exception, timeoutMs: 5000);
                    return;
                }
            }
        }
        finally
        {
            // An older run that finishes late cannot clear the loading flag of a newer run.
            if (IsCurrentLoad(loadVersion))
            {
                _isLoading = false;
            }
        }
    }

    /// <summary>
    /// Keeps tabs whose own control grants View. Passwords also needs View on the passwords index
    /// control, so a user lacking that sees Main and Logs at most.
    /// </summary>
    private void ApplyTabs(IReadOnlyList<NoteViewTab> tabs, AuthUser user)
    {
        _availableTabs = tabs
            .Where(tab => AuthHelper.GetPermission(user, GetControl(tab)).HasFlag(RoleAccessTypeUi.View))
            .Where(tab => tab != NoteViewTab.Passwords || AuthHelper.GetPermission(user, Control.DocumentationPasswords_Index).HasFlag(RoleAccessTypeUi.View))
            .ToArray();

        BuildTabItems();
    }

    /// <summary>
    /// Nav items carry a URL and the ActiveTab marker; mobile items carry the tab value itself.
    /// </summary>
    private void BuildTabItems()
    {
        _tabItems = _availableTabs
            .Select(tab => new NavTabItem
            {
                Text = LocalizationHelper.Localize(tab),
                IsActive = tab == ActiveTab,
                Url = BuildUrl(tab),
            })
            .ToArray();

        _mobileTabs = _availableTabs
            .Select(tab => new DropdownSelectorItem<NoteViewTab>(tab, LocalizationHelper.Localize(tab), false, null))
            .ToArray();
    }

    private Task NavigateToTab(NoteViewTab tab)
    {
        // Ignored while loading, after disposal, for the current tab, or for a tab the user cannot
        // see. replace false adds a browser history entry.
        if (!_isLoading && !_disposed && tab != ActiveTab && _availableTabs.Contains(tab))
        {
            NavigationManager.NavigateTo(BuildUrl(tab), replace: false);
        }

        return Task.CompletedTask;
    }

    private string BuildUrl(NoteViewTab tab)
    {
        var control = GetControl(tab);
        var queryParams = new QueryParams
        {
            { QueryParam.DocumentationNotes_NoteId, $"{NoteId}" },
        };

        return UrlInfo.BuildUrl(control, UserId, null, null, queryParams);
    }

    /// <summary>
    /// Unknown values throw; inside ApplyTabs that surfaces through the load's catch as a toast.
    /// </summary>
    private static Control GetControl(NoteViewTab tab) => tab switch
    {
        NoteViewTab.Main => Control.DocumentationNotes_View,
        NoteViewTab.Logs => Control.DocumentationNotes_Logs,
        NoteViewTab.Passwords => Control.DocumentationNotes_Passwords,
        _ => throw new ArgumentOutOfRangeException(nameof(tab), tab, null),
    };

    private bool IsCurrentLoad(int version)
    {
        return !_disposed && version == _loadVersion;
    }

    /// <summary>
    /// Menu defaults are compared by reference, so a replaced Lazy counts as a change even with
    /// equal contents.
    /// </summary>
    private bool IsStillCurrentRequest(int screenUserId, Lazy<Task<MenuDefaults>> menuDefaults)
    {
        return UserId == screenUserId && ReferenceEquals(Menu.Defaults, menuDefaults);
    }

    /// <summary>
    /// Unsubscribe from component bus messages.
    /// </summary>
    public void Dispose()
    {
        // Bumping the version makes every in-flight load fail IsCurrentLoad at its next check.
        Bus?.UnSubscribe<MenuDefaultsChangedEvent>(OnMenuDefaultsChanged);
        _disposed = true;
        _loadVersion++;
    }
}
