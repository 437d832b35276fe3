/*
 * Provides the shared shell for the tabbed collection edit pages, generic over the tab's model.
 * OnInitializedAsync reads the current user's access, and GetNavigationTabs uses it to decide
 * which tabs are listed. Submission runs the caller's OnValidSubmit and then, for save-and-exit,
 * returns to the collections list. After the first render the collection name is fetched, and once
 * loading ends a JS click-outside listener is attached to the tabs dropdown; it calls back into
 * OnClickOutside. DisposeAsync and the setup path share _isDisposed so the listener is torn down
 * even if disposal overlaps its setup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections;

public partial class Edit<TModel> : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Passed as the recipient to the send-message dialog that OpenMessageAll opens.
    /// </summary>
    private const string RECIPIENT_ALL = ":ALL:";

    /// <summary>
    /// Stays true until the first-render fetch finishes, and also holds back the click-outside
    /// setup until then.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;
    private SubmitButtonsPanel? _buttonsPanel;
    private string? _collectionName;
    private RdsCollectionEditAccess? _access;
    private MessagesHistoryModalDialog? _messagesHistoryModal;
    private SendMessageModalDialog? _messageSendAllModal;
    private bool _isTabsDropdownOpen;
    private ElementReference _tabsDropdownRef;
    /// <summary>
    /// Owned by this component: set once by OnAfterRenderAsync and released only in DisposeAsync or
    /// the disposal race branch.
    /// </summary>
    private IJSObjectReference? _tabsClickOutsideHandler;
    private DotNetObjectReference<Edit<TModel>>? _tabsDotNetRef;
    /// <summary>
    /// Set by DisposeAsync or when setup hits ObjectDisposedException, and checked after each JS
    /// await because disposal can run meanwhile.
    /// </summary>
    private bool _isDisposed;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    protected CommonJS CommonJs { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IRdsCollectionController Controller { get; set; } = null!;

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private IconsService Icon { get; set; } = null!;

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public EditTab CurrentTab { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int CollectionId { get; set; }

    [Parameter]
    public int AccountId { get; set; }

    [Parameter]
    public TModel Model { get; set; } = default!;

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public bool ShowMessages { get; set; } = true;

    [Parameter]
    public bool ShowSaveButton { get; set; } = true;

    [Parameter]
    public bool ShowSaveAndExitButton { get; set; } = true;

    [Parameter]
    public bool ShowExitButton { get; set; } = true;

    /// <summary>
    /// For example, title "Users" and name "Sales" give "Users - Sales"; a blank or not-yet-loaded
    /// name gives just "Users".
    /// </summary>
    private string? ControlTitle =>
        string.IsNullOrWhiteSpace(_collectionName)
            ? CurrentControl.Title
            : $"{CurrentControl.Title} - {_collectionName}";

    /// <summary>
    /// Throws NotSupportedException when CurrentTab has no mapping, including Undefined.
    /// </summary>
    private Control CurrentControl => GetControl(CurrentTab);

    /// <summary>
    /// Rebuilt on every read, so it reflects _access and CurrentTab as they are at render time.
    /// </summary>
    private NavTabItem[] NavTabs => GetNavigationTabs();

    private async Task HandleSubmit(EditContext editContext)
    {
        // With both save buttons hidden, a submit does nothing at all.
        if (!ShowSaveButton && !ShowSaveAndExitButton)
            return;

        // The spinner is released when the method ends, including when the callback throws.
        await using var spinner = await JsHelper.ShowSpinner(JS);

        _isSaving = true;
        StateHasChanged();

        try
        {
            // Read before the callback runs, so the choice reflects the button that triggered this
            // submit.
            var isSaveAndExit = _buttonsPanel!.IsSaveAndExitSubmit;

            if (OnValidSubmit.HasDelegate)
                await OnValidSubmit.InvokeAsync(editContext);

            // Reached only if the callback completed; a thrown exception skips navigation and
            // leaves the edits on the page.
            if (isSaveAndExit)
                NavigateToCollections();
        }
        catch (Exception)
        {
            // The tab has shown the failure; the page stays, with the edits, and the error ends here.
        }
        finally
        {
            // Runs on success and failure alike, so the buttons are never left in the saving
            // state.
            _isSaving = false;
            StateHasChanged();
        }
    }

    private async Task OpenMessagesHistory()
    {
        // The modal references stay null until the markup binds them, so early clicks are ignored.
        if (_messagesHistoryModal is not null)
            await _messagesHistoryModal.OpenDialog();
    }

    private async Task OpenMessageAll()
    {
        if (_messageSendAllModal is not null)
            await _messageSendAllModal.OpenDialog(RECIPIENT_ALL);
    }

    private void NavigateToCollections()
    {
        // Unlike the tab URLs, this carries no collection or account query parameters.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_RdsCollections, default!, PackageId, OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    protected override async Task OnInitializedAsync()
    {
        // Until this await completes, _access is null and the tab list falls back to no access.
        _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Runs only on the first render; if it throws, _isLoading stays true and the
            // click-outside setup below never runs.
            var collection = await Controller.GetRdsCollection(CollectionId);
            _collectionName = collection.DisplayName;
            _isLoading = false;
            // Because _isLoading is now false, the setup below can proceed in this same call.
            await InvokeAsync(StateHasChanged);
        }

        // Initialize the click-outside handler after the component has rendered
        if (!_isLoading && !_isDisposed && _tabsClickOutsideHandler is null)
        {
            // Created at most once and reused if setup is retried on a later render.
            _tabsDotNetRef ??= DotNetObjectReference.Create(this);
            try
            {
                // If the JS connection drops, the handler stays null, so the next render after
                // loading tries again.
                var handler = await CommonJs.InitMenuClickOutside(_tabsDropdownRef, false, _tabsDotNetRef);
                // Disposal ran during the await: DisposeAsync saw no handler yet, so this branch
                // releases it instead of storing it.
                if (_isDisposed && handler is not null)
                {
                    // Disposal ran while the setup call was pending, so the listener is detached here.
                    await handler.InvokeVoidAsync("dispose");
                    await handler.DisposeAsync();
                }
                else
                {
                    _tabsClickOutsideHandler = handler;
                }
            }
            catch (ObjectDisposedException) // intended behavior: component was disposed before handler could be initialized
            {
                // Marks the component disposed so later renders do not retry setup.
                _isDisposed = true;
            }
            catch (JSDisconnectedException)
            {
                // intended behavior: circuit/app was closed before handler could be initialized
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    [JSInvokable]
    public void OnClickOutside()
    {
        // Re-renders only when the dropdown was actually open.
        if (_isTabsDropdownOpen)
        {
            _isTabsDropdownOpen = false;
            StateHasChanged();
        }
    }

    private void ToggleTabsDropdown() => _isTabsDropdownOpen = !_isTabsDropdownOpen;

    private void CloseTabsDropdown() => _isTabsDropdownOpen = false;

    private string? GetActiveTabUrl(NavTabItem[] tabs)
    {
        // Falls back to the first tab when none is active, and yields null for an empty tab list.
        var active = Array.Find(tabs, t => t.IsActive) ?? tabs.FirstOrDefault();
        return active?.Url;
    }

    private string? GetActiveTabText(NavTabItem[] tabs)
    {
        var active = Array.Find(tabs, t => t.IsActive) ?? tabs.FirstOrDefault();
        return active?.Text;
    }

    public async ValueTask DisposeAsync()
    {
        // Makes repeated disposal a no-op.
        if (_isDisposed)
            return;

        _isDisposed = true;

        try
        {
            if (_tabsClickOutsideHandler is not null)
            {
                // The JS object's own dispose detaches the listener before the reference itself is
                // released.
                await _tabsClickOutsideHandler.InvokeVoidAsync("dispose");
                await _tabsClickOutsideHandler.DisposeAsync();
                _tabsClickOutsideHandler = null;
            }
        }
            catch (JSDisconnectedException)
            {
                // The JS connection (e.g. user navigated away / page reloaded) is already gone.
                // Swallow the exception so that disposal can continue gracefully.
            }

        // Released after the JS handler, and even when the JS connection is gone, so it is not
        // left undisposed.
        _tabsDotNetRef?.Dispose();
    }

    private NavTabItem[] GetNavigationTabs()
    {
        // Before OnInitializedAsync finishes, tabs are filtered as if the user had no access.
        var access = _access ?? RdsCollectionEditAccess.None;
        // Tabs appear in enum declaration order, and Undefined is never listed.
        return Enum.GetValues<EditTab>()
            .Where(x => x != EditTab.Undefined && access.IsTabAvailable(x))
            .Select(x => new NavTabItem
            {
                Text = LocalizationHelper.Localize(x),
                IsActive = x == CurrentTab,
                Url = GetNavTabUrl(x)
            })
            .ToArray();
    }

    private string GetNavTabUrl(EditTab tab)
    {
        var control = GetControl(tab);
        // Each tab URL repeats CollectionId and AccountId so that switching tabs keeps the same
        // collection and account.
        return UrlInfo.BuildUrl(control, default, PackageId, OrgItemId, new QueryParams
        {
            { QueryParam.SpaceExchangeServer_RdsEditCollection_CollectionId, CollectionId.ToString() },
            { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString() },
        });
    }

    private Control GetControl(EditTab tab)
    {
        // Undefined and any tab added to the enum without a case here fall through to the throw.
        return tab switch
        {
            EditTab.Users => Control.SpaceExchangeServer_RdsCollectionEditUsers,
            EditTab.Servers => Control.SpaceExchangeServer_RdsEditCollection,
            EditTab.ServerSettings => Control.SpaceExchangeServer_RdsEditCollectionSettings,
            EditTab.ClientSettings => Control.SpaceExchangeServer_RdsEditCollectionCustomSettings,
            EditTab.UserExperience => Control.SpaceExchangeServer_RdsCollectionUserExperience,
            EditTab.Applications => Control.SpaceExchangeServer_RdsCollectionEditApps,
            EditTab.CustomApplications => Control.SpaceExchangeServer_RdsEditCollectionCustomApps,
            EditTab.Sessions => Control.SpaceExchangeServer_RdsCollectionUserSessions,
            EditTab.Administrators => Control.SpaceExchangeServer_RdsCollectionLocalAdmins,
            EditTab.ProfileDisks => Control.SpaceExchangeServer_RdsCollectionProfileDisks,
            _ => throw new NotSupportedException($"Tab of type '{tab}' is not supported"),
        };
    }
}
