/*
 * Shows the websites of one hosting package as a paged, selectable table, with bulk start/stop and
 * app-pool recycle actions, per-row status toggles, a detach action and a quota footer.
 * OnInitializedAsync first resolves UserId and PackageId from the query or the menu defaults, then
 * loads the customer, the logged user and the website quota. The table then calls
 * FetchWebSitesAsync for every page it shows; that call clears the per-row caches and recomputes
 * which bulk actions the dropdown offers. Row cells load SSL, redirection, status and app-pool
 * data on their own through SimpleAsyncArea, and SSL and quota lookups are shared through caches
 * of lazy tasks. Those caches are cleared on each fetch, after a single status change and when a
 * background action completes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites;

/// <summary>
/// Routing requires an authorized user, and BuildRenderTree also wraps the whole page in an
/// Authorize component that asks for Read access on the websites control.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/index")]
public class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Comes from the "userId" query value; when absent, InitDefaultsAsync fills it from the menu
    /// defaults, and it is then used to load the customer and to build links.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// When this is still null after defaults are applied, the table stays empty, no quota is
    /// fetched and the footer is not rendered.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// May be absent; when present, its completion event is subscribed in OnInitializedAsync and
    /// unsubscribed in Dispose.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions? BackgroundActions { get; set; }

    [Inject]
    protected IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    protected IWebsiteController WebsiteController { get; set; } = null!;

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// Assigned in InitDefaultsAsync; nothing reads it before that step.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Menu.MenuDefaults _menuDefaults = null!;
    /// <summary>
    /// Set by the reference capture in RenderPanelContent, so the methods that dereference it with
    /// ! rely on the table having rendered first.
    /// </summary>
    private SimpleTable<WebsiteUi>? _tableRef;

    /// <summary>
    /// Its first entry is always the null placeholder, so the dropdown is rendered only when the
    /// list holds more than one entry.
    /// </summary>
    private readonly List<DropdownSelectorItem<WebSiteAction?>> _actionsList = new List<DropdownSelectorItem<WebSiteAction?>>();
    /// <summary>
    /// Null means the placeholder is selected; ApplyAction's switch then matches no case and does
    /// nothing.
    /// </summary>
    private WebSiteAction? _selectedAction;
    private QuotaValueInfoUi? _webSitesQuota;

    /// <summary>
    /// Keyed by website id, so the SSL-installed and SSL-expiry cells of one row share a single
    /// request; GetOrAdd may build extra Lazy values under contention, but only the stored one is
    /// ever evaluated.
    /// </summary>
    private readonly ConcurrentDictionary<int, Lazy<Task<SslCertificateUi?>>> _sslCertificateTasks = new ConcurrentDictionary<int, Lazy<Task<SslCertificateUi?>>>();
    /// <summary>
    /// Caches quota lookups per package and quota pair until ClearRowCaches empties it, so many
    /// rows of the same package cost one request.
    /// </summary>
    private readonly ConcurrentDictionary<(int PackageId, QuotaUi Quota), Lazy<Task<bool>>> _quotaTasks = new ConcurrentDictionary<(int, QuotaUi), Lazy<Task<bool>>>();
    private UserUi? _customer;
    private AuthUser? _loggedUser;
    /// <summary>
    /// Passed to GetWebsitesPagedList; the checkbox that flips it is shown only to users whose role
    /// is not Customer.
    /// </summary>
    private bool _showNestedSpaceItems;
    /// <summary>
    /// True while a single-row status change is running; it disables the status buttons and makes
    /// ChangeWebsiteStatus return early.
    /// </summary>
    private bool _changeWebsiteStatusLoading;
    /// <summary>
    /// Guards against opening a second confirmation dialog while one is already showing.
    /// </summary>
    private bool _isConfirming;
    /// <summary>
    /// Page-level flags computed by RefreshActionsAsync; InitActionsDropdown reads them to decide
    /// which bulk actions appear.
    /// </summary>
    private bool _canStartStopOnPage;
    private bool _canRestartAppPoolOnPage;
    /// <summary>
    /// Holds the first permission check so that every later call shares it; it is never reset, so
    /// the permission is read once per component instance.
    /// </summary>
    private Task<bool>? _editWebsiteAllowedTask;

    /// <summary>
    /// The first dropdown build runs with both page flags false, so only the placeholder exists
    /// until the first table fetch. Defaults must be applied before the customer and quota loads,
    /// because those use UserId and PackageId.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (BackgroundActions != null)
            BackgroundActions.ActionCompleted += BackgroundActionsCompleted;

        InitActionsDropdown();
        await InitDefaultsAsync();
        await GetCustomerAsync();
        await FetchPackageQuotaAsync();
    }

    /// <summary>
    /// Clears the row caches first, so that reloaded cells ask the server again instead of reusing
    /// results from before the background action.
    /// </summary>
    private async void BackgroundActionsCompleted(object? sender, EventArgs e)
    {
        ClearRowCaches();

        if (_tableRef != null)
            await _tableRef.Reload(false);
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        // Only fills values that are still null, so query-string values take precedence over the
        // menu defaults.
        UserId ??= _menuDefaults.UserId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task GetCustomerAsync()
    {
        _customer = await UsersController.GetUserInfo(UserId);
        _loggedUser = await AuthStateProvider.GetCurrentUser();
    }

    /// <summary>
    /// Rebuilds the list from the current page flags. An action that is no longer offered is also
    /// unselected, so ApplyAction cannot run it; for example, when start/stop becomes unavailable
    /// while Stop is selected, _selectedAction returns to null.
    /// </summary>
    private void InitActionsDropdown()
    {
        _actionsList.Clear();
        _actionsList.Add(new DropdownSelectorItem<WebSiteAction?>(null, Loc["DefaultAction"]));

        if (_canStartStopOnPage)
        {
            _actionsList.Add(new DropdownSelectorItem<WebSiteAction?>(WebSiteAction.Stop, Loc["StopAction"]));
            _actionsList.Add(new DropdownSelectorItem<WebSiteAction?>(WebSiteAction.Start, Loc["StartAction"]));
        }
        else if (_selectedAction is WebSiteAction.Stop or WebSiteAction.Start)
        {
            _selectedAction = null;
        }

        if (_canRestartAppPoolOnPage)
            _actionsList.Add(new DropdownSelectorItem<WebSiteAction?>(WebSiteAction.RestartAppPool, Loc["RestartAppPoolAction"]));
        else if (_selectedAction == WebSiteAction.RestartAppPool)
            _selectedAction = null;
    }

    /// <summary>
    /// The ??= makes concurrent and later callers await the same task instead of starting a new
    /// lookup.
    /// </summary>
    private Task<bool> IsEditWebsiteAllowedAsync() => _editWebsiteAllowedTask ??= LoadEditWebsiteAllowedAsync();

    private async Task<bool> LoadEditWebsiteAllowedAsync()
    {
        AuthUser? user = await AuthStateProvider.GetCurrentUser();

        // Only peer users are checked further; anyone else, including a null user, is allowed.
        if (user is not { IsPeer: true })
            return true;

        RoleAccessTypeUi perms = AuthHelper.GetPermission(user, PeerPerm.WEB_EnableAutoApplyEditWebsiteChanges);

        // Both of the two lowest bits of the permission value must be set: values 1 or 2 give
        // false, while 3 or 7 give true.
        return ((int)perms & 3) == 3;
    }

    /// <summary>
    /// The Lazy wrapper with ExecutionAndPublication makes sure the stored entry starts
    /// LoadQuotaAsync only once, even when many cells ask for the same pair at the same moment.
    /// </summary>
    private Task<bool> IsQuotaEnabledAsync(int packageId, QuotaUi quota)
    {
        return _quotaTasks.GetOrAdd(
            (packageId, quota),
            key => new Lazy<Task<bool>>(
                () => LoadQuotaAsync(key.PackageId, key.Quota),
                LazyThreadSafetyMode.ExecutionAndPublication)).Value;
    }

    /// <summary>
    /// Any exception is turned into false, which hides or denies the action instead of showing an
    /// error; that false stays cached until the next ClearRowCaches.
    /// </summary>
    private async Task<bool> LoadQuotaAsync(int packageId, QuotaUi quota)
    {
        try
        {
            return await PackageQuotasController.PackageHasQuota(packageId, quota);
        }
        catch
        {
            return false;
        }
    }

    private async Task<bool> CanUseAsync(WebsiteUi website, QuotaUi quota)
    {
        // Uses the site's own package when it is positive and otherwise the page's PackageId,
        // falling back to 0. For example, a site with PackageId 0 on page package 12 is checked
        // against 12, while 0 with no page package makes the method return false without any
        // request.
        int packageId = website.PackageId <= 0 ? PackageId ?? 0 : website.PackageId;
        // The && chain short-circuits, so no quota request is made when the package is missing or
        // editing is not allowed.
        return packageId > 0 && await IsEditWebsiteAllowedAsync() && await IsQuotaEnabledAsync(packageId, quota);
    }

    private Task<bool> CanStartStopAsync(WebsiteUi website)
    {
        return CanUseAsync(website, QuotaUi.WebStartStop);
    }

    private Task<bool> CanRestartAppPoolAsync(WebsiteUi website)
    {
        return CanUseAsync(website, QuotaUi.WebRestartAppPool);
    }

    /// <summary>
    /// An empty package list or a denied edit permission gives false; otherwise all quota checks
    /// start together through WhenAll, and one enabled package is enough.
    /// </summary>
    private async Task<bool> IsQuotaOnForAnyPackageAsync(IReadOnlyCollection<int> packageIds, QuotaUi quota)
    {
        if (packageIds.Count == 0 || !await IsEditWebsiteAllowedAsync())
            return false;

        bool[] results = await Task.WhenAll(packageIds.Select(id => IsQuotaEnabledAsync(id, quota)));
        return results.Any(enabled => enabled);
    }

    private async Task RefreshActionsAsync(IEnumerable<WebsiteUi> websites)
    {
        // Only the packages of the sites on the current page count; when none of them has a
        // positive id, the page's own package is used instead.
        List<int> packageIds = websites.Select(w => w.PackageId).Where(id => id > 0).Distinct().ToList();

        if (packageIds.Count == 0 && PackageId is > 0)
            packageIds.Add(PackageId.Value);

        // The two quota kinds are checked one after the other, but each check runs its packages in
        // parallel.
        bool canStartStop = await IsQuotaOnForAnyPackageAsync(packageIds, QuotaUi.WebStartStop);
        bool canRestartAppPool = await IsQuotaOnForAnyPackageAsync(packageIds, QuotaUi.WebRestartAppPool);

        // The dropdown is rebuilt and a render is requested only when a flag actually changes, not
        // on every page fetch.
        if (canStartStop != _canStartStopOnPage || canRestartAppPool != _canRestartAppPoolOnPage)
        {
            _canStartStopOnPage = canStartStop;
            _canRestartAppPoolOnPage = canRestartAppPool;
            InitActionsDropdown();
            StateHasChanged();
        }
    }

    private void OnActionSelected(WebSiteAction? action)
    {
        _selectedAction = action;
    }

    /// <summary>
    /// Builds the link for a row or for the add button. A case that needs a website matches only
    /// when one is given, so a null website with any page type other than WebsiteAdd falls to the
    /// default case and returns "".
    /// </summary>
    private string GetPageUrl(WebsiteUi? webSite, PageType pageType)
    {
        QueryParams queryParams = new QueryParams();

        int? userId = UserId;
        int? packageId = PackageId;
        Control control;

        switch (pageType)
        {
            case PageType.WebsiteEdit when webSite != null:
                control = Control.SpaceWebSites_EditItem;
                queryParams.Add(QueryParam.Websites_ItemId, webSite.Id.ToString());
                break;

            case PageType.WebsiteAdd:
                control = Control.SpaceWebSites_Add;
                break;

            case PageType.PackageHome when webSite != null:
                control = Control.SpaceHome_Index;
                // The package link points at the site's own package rather than the page's, which
                // can differ when nested space items are shown.
                packageId = webSite.PackageId;
                break;

            case PageType.UserHome when webSite != null:
                control = Control.Home_Index;
                // Likewise, the user link targets the site's owner instead of the page's user.
                userId = webSite.UserId;
                break;

            case PageType.ServerHome when webSite != null:
                control = Control.Servers_EditServer;
                // The server id is sent under the Websites_ItemId query key.
                queryParams.Add(QueryParam.Websites_ItemId, webSite.ServerId.ToString());
                break;

            default:
                return "";
        }

        return UrlInfo.BuildUrl(control, userId, packageId, null, queryParams);
    }

    /// <summary>
    /// Does nothing without a package, so _webSitesQuota stays null and the footer is not rendered.
    /// </summary>
    private async Task FetchPackageQuotaAsync()
    {
        if (PackageId is null) return;

        QuotaValueInfoUi webSitesQuota = await PackageQuotasController.GetQuota(PackageId.Value, QuotaUi.WebWebsites);
        _webSitesQuota = webSitesQuota;
    }

    /// <summary>
    /// Ignored while a confirmation dialog is open. With nothing selected it shows an error toast,
    /// and with the placeholder selected no case matches.
    /// </summary>
    private async Task ApplyAction()
    {
        if (_isConfirming)
            return;

        // Takes a copy of the selection before any await, so changes to the table selection during
        // the dialog do not affect this run.
        List<WebsiteUi> selectedWebSites = _tableRef!.Selected.ToList();

        if (selectedWebSites.Count == 0)
        {
            await JsHelper.ToastError(JS, Loc["SelectWebSitesToApplyActionDesc"]);

            return;
        }

        switch (_selectedAction)
        {
            case WebSiteAction.Start:
                await ChangeSelectedWebSitesStatus(selectedWebSites, WebsiteStatus.Started);
                break;

            case WebSiteAction.Stop:
                await ChangeSelectedWebSitesStatus(selectedWebSites, WebsiteStatus.Stopped);
                break;

            case WebSiteAction.RestartAppPool:
                await RestartSelectedWebSitesAppPoolAsync(selectedWebSites);
                break;
        }
    }

    /// <summary>
    /// Each selected site is checked on its own. For example, with 5 selected and 3 allowed, the
    /// dialog asks about 3 and a warning reports 2 skipped after the recycle; with 0 allowed, only
    /// the warning appears, reporting all 5.
    /// </summary>
    private async Task RestartSelectedWebSitesAppPoolAsync(IReadOnlyCollection<WebsiteUi> websites)
    {
        List<int> allowedIds = new List<int>();

        foreach (WebsiteUi website in websites)
        {
            if (await CanRestartAppPoolAsync(website))
                allowedIds.Add(website.Id);
        }

        int skippedCount = websites.Count - allowedIds.Count;

        if (allowedIds.Count == 0)
        {
            await JsHelper.ToastWarning(JS, Loc["AppPoolRestartSkippedWarning", skippedCount], timeout: 5000);

            return;
        }

        // The flag is cleared in finally, so a declined or failed dialog does not leave
        // ApplyAction and the row buttons blocked.
        _isConfirming = true;

        try
        {
            bool isConfirmed = await JsHelper.ConfirmYesNo(JS, Loc["ConfirmRestartAppPools", allowedIds.Count], Icons.Class(IconUi.RefreshSmall, IconSize.Medium), true);
            if (!isConfirmed) return;
        }
        finally
        {
            _isConfirming = false;
        }

        // Runs only after confirmation. The skipped warning comes afterwards and is shown even
        // when PerformActionAsync reported an error, since that method does not rethrow.
        await ChangeWebSitesAppPoolStatus(allowedIds, AppPoolStatusUi.Recycle);

        if (skippedCount > 0)
            await JsHelper.ToastWarning(JS, Loc["AppPoolRestartSkippedWarning", skippedCount], timeout: 5000);
    }

    /// <summary>
    /// Follows the same filter, confirm and act pattern as the recycle path, but uses the
    /// start/stop quota.
    /// </summary>
    private async Task ChangeSelectedWebSitesStatus(IReadOnlyCollection<WebsiteUi> websites, WebsiteStatus status)
    {
        List<int> allowedIds = new List<int>();

        foreach (WebsiteUi website in websites)
        {
            if (await CanStartStopAsync(website))
                allowedIds.Add(website.Id);
        }

        int skippedCount = websites.Count - allowedIds.Count;

        if (allowedIds.Count == 0)
        {
            await JsHelper.ToastWarning(JS, Loc["StartStopSkippedWarning", skippedCount], timeout: 5000);

            return;
        }

        // Any status other than Started uses the stop wording and icon.
        string confirmKey = status == WebsiteStatus.Started ? "ConfirmStartWebsites" : "ConfirmStopWebsites";
        IconUi confirmIcon = status == WebsiteStatus.Started ? IconUi.Start : IconUi.Stop;

        _isConfirming = true;

        try
        {
            bool isConfirmed = await JsHelper.ConfirmYesNo(JS, Loc[confirmKey, allowedIds.Count], Icons.Class(confirmIcon, IconSize.Medium), true);
            if (!isConfirmed) return;
        }
        finally
        {
            _isConfirming = false;
        }

        await ChangeWebSitesStatus(allowedIds, status);

        if (skippedCount > 0)
            await JsHelper.ToastWarning(JS, Loc["StartStopSkippedWarning", skippedCount], timeout: 5000);
    }

    /// <summary>
    /// The sites are changed one at a time. An exception stops the remaining sites and skips the
    /// reload, and PerformActionAsync then shows it as an error toast.
    /// </summary>
    private async Task ChangeWebSitesStatus(IEnumerable<int> webSiteIds, WebsiteStatus status)
    {
        await PerformActionAsync(async () =>
        {
            foreach (int webSiteId in webSiteIds)
                await WebsiteController.ChangeWebsiteStatus(webSiteId, status);

            // Reloads once, after every site has been processed.
            await _tableRef!.Reload(true);
        }, Loc["ChangingWebSitesStatusDesc"]);
    }

    private async Task ChangeWebSitesAppPoolStatus(IEnumerable<int> webSiteIds, AppPoolStatusUi status)
    {
        await PerformActionAsync(async () =>
        {
            foreach (int webSiteId in webSiteIds)
                await WebsiteController.ChangeAppPoolStatus(webSiteId, status);

            await _tableRef!.Reload(true);
        }, Loc["ChangingWebSitesAppPoolStatusDesc"]);
    }

    /// <summary>
    /// Shows a spinner without text and a detach-specific success toast.
    /// </summary>
    private async Task DetachWebSite(WebsiteUi website)
    {
        await PerformActionAsync(async () =>
        {
            await WebsiteController.DetachPackageItem(website.Id);
        }, successMessage: Loc["DetachSuccessMessage"]);
    }

    /// <summary>
    /// Clears the row caches on every fetch, so paging, sorting or reloading makes the cells fetch
    /// fresh SSL and quota data.
    /// </summary>
    private async Task<SimpleTablePagedData<WebsiteUi>> FetchWebSitesAsync(SimpleTablePagedFilter filter)
    {
        ClearRowCaches();

        // Without a package, the table gets an empty page and no request is sent.
        if (PackageId is null)
            return new SimpleTablePagedData<WebsiteUi>
            {
                Data = [],
                Total = 0
            };

        TableSearchPagedFilter fetchPackagesFilter = new TableSearchPagedFilter
        {
            FilterColumn = filter.FilterColumn,
            FilterValue = filter.FilterValue,
            OrderBy = filter.OrderBy,
            PageIndex = filter.PageIndex,
            PageSize = filter.PageSize
        };

        TablePagedDataUi<WebsiteUi> pagedList = await WebsiteController.GetWebsitesPagedList(PackageId.Value, fetchPackagesFilter, _showNestedSpaceItems);
        // The bulk actions are recalculated from the sites on this page before the data is handed
        // to the table, so the dropdown follows what is currently listed.
        await RefreshActionsAsync(pagedList.Data);

        return new SimpleTablePagedData<WebsiteUi>
        {
            Data = pagedList.Data,
            Total = pagedList.Total
        };
    }

    /// <summary>
    /// Shared by the SSL-installed and SSL-expiry cells of a row; the entry is dropped by
    /// ClearRowCaches.
    /// </summary>
    private Task<SslCertificateUi?> FetchSslCertAsync(WebsiteUi website)
    {
        return _sslCertificateTasks.GetOrAdd(
            website.Id,
            id => new Lazy<Task<SslCertificateUi?>>(
                () => WebsiteController!.GetSslCertificate(id),
                LazyThreadSafetyMode.ExecutionAndPublication)).Value;
    }

    /// <summary>
    /// Loads the full website just to read its redirection, without caching, so each render of the
    /// cell makes a request.
    /// </summary>
    private async Task<string?> FetchWebSiteRedirectionAsync(WebsiteUi website)
    {
        return (await WebsiteController!.GetWebsite(website.Id))?.Redirection;
    }

    private Task<AppPoolStatusUi> FetchAppPoolStatusAsync(WebsiteUi website)
    {
        return WebsiteController.GetAppPoolStatus(website.Id);
    }

    /// <summary>
    /// The status request starts before the permission await, so both run at the same time;
    /// awaiting statusTask afterwards collects its result.
    /// </summary>
    private async Task<WebsiteStatusRow> FetchWebSiteStatusAsync(WebsiteUi website)
    {
        Task<WebsiteStatus> statusTask = WebsiteController!.GetWebsiteStatus(website.Id);
        bool canStartStop = await CanStartStopAsync(website);

        return new WebsiteStatusRow(await statusTask, canStartStop);
    }

    private Task<bool> FetchSiteInfected(WebsiteUi website)
    {
        return WebsiteController.IsSiteInfected(website.Id);
    }

    /// <summary>
    /// Toggles one row. It refuses to run during another confirmation or while a change is already
    /// in progress, and a null host name is shown as an empty string in the prompt.
    /// </summary>
    private async Task ChangeWebsiteStatus(WebsiteUi website, WebsiteStatus status)
    {
        if (_isConfirming || _changeWebsiteStatusLoading) return;

        // Pausing uses the pause wording and icon; every other target status uses the start
        // wording.
        string confirmKey = status == WebsiteStatus.Paused ? "ConfirmPauseWebsite" : "ConfirmStartWebsite";
        IconUi confirmIcon = status == WebsiteStatus.Paused ? IconUi.Pause : IconUi.Start;

        _isConfirming = true;

        try
        {
            bool isConfirmed = await JsHelper.ConfirmYesNo(JS, Loc[confirmKey, website.HostName ?? string.Empty], Icons.Class(confirmIcon, IconSize.Medium), true);
            if (!isConfirmed) return;
        }
        finally
        {
            _isConfirming = false;
        }

        try
        {
            _changeWebsiteStatusLoading = true;

            await WebsiteController.ChangeWebsiteStatus(website.Id, status);

            // The local row model changes only after the server call has succeeded.
            website.WebSiteStatus = status;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Runs after success and after failure alike: it drops the caches, re-enables the
            // buttons, re-renders, and then refreshes the table so the cells reload.
            ClearRowCaches();
            _changeWebsiteStatusLoading = false;
            StateHasChanged();
            await _tableRef!.Refresh(false);
        }
    }

    private void ClearRowCaches()
    {
        _sslCertificateTasks.Clear();
        _quotaTasks.Clear();
    }

    /// <summary>
    /// The spinner is disposed by await using once the action finishes or throws. The success toast
    /// appears only when no exception occurred, and errors are shown as a toast and not rethrown,
    /// so callers continue after a failure.
    /// </summary>
    private async Task PerformActionAsync(Func<Task> asyncAction, string? spinnerText = null, string? successMessage = null)
    {
        await using GlobalSpinner spinner = await JsHelper.ShowSpinner(JS, spinnerText, true);

        try
        {
            await asyncAction();

            await JsHelper.ToastSuccess(JS, successMessage ?? Loc["SuccessActionDesc"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Stores the new checkbox state before reloading, because FetchWebSitesAsync reads
    /// _showNestedSpaceItems.
    /// </summary>
    private async Task ShowNestedSpaceItemsChanged(bool isChecked)
    {
        _showNestedSpaceItems = isChecked;
        await _tableRef?.Reload(true)!;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Removes the handler added in OnInitializedAsync, so completed background actions no longer
    /// reach this disposed page.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (BackgroundActions != null)
            BackgroundActions.ActionCompleted -= BackgroundActionsCompleted;
    }

    /// <summary>
    /// The permission value passed to the child content is not used; the page body is always
    /// RenderPage once the Authorize component shows its content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceWebSites_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderPage));
        builder.CloseComponent();
    }

    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "websites-page");
        builder.OpenComponent<Panel>(2);
        builder.AddComponentParameter(3, "Title", Control.SpaceWebSites_Index.Title);
        builder.AddComponentParameter(4, "IconClass", IconsHelper.Class(Control.SpaceWebSites_Index.Icon));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPanelContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The table pulls its data through FetchWebSitesAsync, starts sorted by host name in ascending
    /// order and allows row selection; the reference capture provides _tableRef for the bulk
    /// actions.
    /// </summary>
    private void RenderPanelContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<WebsiteUi>>(0);
        builder.AddComponentParameter(1, "Title", (string)Loc["Title"]);
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.SpaceWebSites_Index.Icon));
        builder.AddComponentParameter(3, "ShowInPanel", false);
        builder.AddComponentParameter(4, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<WebsiteUi>>>(FetchWebSitesAsync));
        builder.AddComponentParameter(5, "DefaultOrderByAsc", (Expression<Func<WebsiteUi, object>>)(i => i.HostName));
        builder.AddComponentParameter(6, "Selectable", true);
        builder.AddAttribute(7, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddAttribute(8, "Columns", (RenderFragment)RenderColumns);
        builder.AddComponentReferenceCapture(9, value => _tableRef = (SimpleTable<WebsiteUi>)value);
        builder.CloseComponent();

        // The quota footer needs both a loaded quota and a package id.
        if (_webSitesQuota != null && PackageId.HasValue)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "websites-footer");
            builder.OpenComponent<QuotaViewer>(12);
            builder.AddComponentParameter(13, "PackageId", PackageId.Value);
            builder.AddComponentParameter(14, "Label", (string)Loc["Title"]);
            builder.AddComponentParameter(15, "ProgressPlacement", QuotaProgressPlacement.Right);
            builder.AddComponentParameter(16, "QuotaValue", _webSitesQuota.QuotaAllocatedValue);
            builder.AddComponentParameter(17, "QuotaUsedValue", _webSitesQuota.QuotaUsedValue);
            builder.AddComponentParameter(18, "QuotaName", _webSitesQuota.QuotaName);
            builder.AddComponentParameter(19, "QuotaTypeId", _webSitesQuota.QuotaTypeId);
            // Available equals allocated minus used, for example 10 allocated and 4 used give 6;
            // an allocated value of -1 is passed through as -1 instead of being subtracted.
            builder.AddComponentParameter(20, "QuotaAvailable", _webSitesQuota.QuotaAllocatedValue != -1 ? _webSitesQuota.QuotaAllocatedValue - _webSitesQuota.QuotaUsedValue : -1);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "action-bar-buttons");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "action-bar-left");

        builder.OpenComponent<LinkButton>(4);
        builder.AddComponentParameter(5, "Url", GetPageUrl(null, PageType.WebsiteAdd));
        builder.AddComponentParameter(6, "Class", "btn btn-primary website-add-link");
        builder.AddComponentParameter(7, "IconClass", Icons.Class(IconUi.Plus, IconSize.Medium));
        builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.Add);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["AddWebSiteBtn"])));
        builder.CloseComponent();

        // With only the placeholder in the list, neither the dropdown nor the apply button is
        // rendered.
        if (_actionsList.Count > 1)
        {
            builder.OpenComponent<DropdownSelector<WebSiteAction?>>(10);
            builder.AddComponentParameter(11, "Class", "website-actions-selector");
            builder.AddComponentParameter(12, "Items", (IReadOnlyList<DropdownSelectorItem<WebSiteAction?>>)_actionsList);
            builder.AddComponentParameter(13, "SelectedValue", _selectedAction);
            builder.AddComponentParameter(14, "OnItemSelected", EventCallback.Factory.Create<WebSiteAction?>(this, OnActionSelected));
            builder.AddComponentParameter(15, "DefaultLabel", (string)Loc["DefaultAction"]);
            builder.AddComponentParameter(16, "AllowClear", false);
            builder.CloseComponent();

            builder.OpenComponent<Button>(17);
            builder.AddComponentParameter(18, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(19, "IconClass", Icons.Class(IconUi.Check, IconSize.Medium));
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, ApplyAction));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["ApplyActionBtn"])));
            builder.CloseComponent();
        }

        builder.CloseElement();

        // The nested-items checkbox is hidden while the customer is not loaded and for the
        // Customer role.
        if (_customer != null && _customer.Role != UserRoleUi.Customer)
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "action-bar-right");
            builder.OpenComponent<CheckBox>(24);
            builder.AddComponentParameter(25, "Checked", _showNestedSpaceItems);
            builder.AddComponentParameter(26, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ShowNestedSpaceItemsChanged));
            builder.AddComponentParameter(27, "Label", (string)Loc["ShowNestedSpaceItems"]);
            builder.AddComponentParameter(28, "Class", "nested-space-filter");
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The package and user columns start hidden. The server column and the detach column are added
    /// only when the logged user is an Administrator.
    /// </summary>
    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<WebsiteUi>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<WebsiteUi, object>>)(i => i.HostName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Searchable", true);
        builder.AddAttribute(4, "ChildContent", (RenderFragment<WebsiteUi>)(website => content =>
        {
            content.OpenElement(0, "a");
            content.AddAttribute(1, "href", GetPageUrl(website, PageType.WebsiteEdit));
            content.AddAttribute(2, "class", "website-name");
            content.AddContent(3, website.HostName);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(5);
        builder.AddComponentParameter(6, "For", (Expression<Func<WebsiteUi, object>>)(i => i.SslEnabled));
        builder.AddComponentParameter(7, "Sortable", true);
        builder.AddComponentParameter(8, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddAttribute(9, "ChildContent", (RenderFragment<WebsiteUi>)SslInstalledCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(10);
        builder.AddComponentParameter(11, "For", (Expression<Func<WebsiteUi, object>>)(i => i.SslExpiration));
        builder.AddComponentParameter(12, "Sortable", true);
        builder.AddAttribute(13, "ChildContent", (RenderFragment<WebsiteUi>)SslExpirationCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(14);
        builder.AddComponentParameter(15, "For", (Expression<Func<WebsiteUi, object>>)(i => i.Redirection));
        builder.AddComponentParameter(16, "Sortable", true);
        builder.AddComponentParameter(17, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddAttribute(18, "ChildContent", (RenderFragment<WebsiteUi>)RedirectionCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(19);
        builder.AddComponentParameter(20, "For", (Expression<Func<WebsiteUi, object>>)(i => i.WebSiteStatus));
        builder.AddComponentParameter(21, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddAttribute(22, "ChildContent", (RenderFragment<WebsiteUi>)WebsiteStatusCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(23);
        builder.AddComponentParameter(24, "For", (Expression<Func<WebsiteUi, object>>)(i => i.AppPoolStatus));
        builder.AddComponentParameter(25, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddAttribute(26, "ChildContent", (RenderFragment<WebsiteUi>)AppPoolStatusCell);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(27);
        builder.AddComponentParameter(28, "For", (Expression<Func<WebsiteUi, object>>)(i => i.PackageName));
        builder.AddComponentParameter(29, "Visible", false);
        builder.AddAttribute(30, "ChildContent", (RenderFragment<WebsiteUi>)(website => LinkCell(website, PageType.PackageHome, website.PackageName)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<WebsiteUi>>(31);
        builder.AddComponentParameter(32, "For", (Expression<Func<WebsiteUi, object>>)(i => i.UserName));
        builder.AddComponentParameter(33, "Visible", false);
        builder.AddAttribute(34, "ChildContent", (RenderFragment<WebsiteUi>)(website => LinkCell(website, PageType.UserHome, website.UserName)));
        builder.CloseComponent();

        // A missing role counts as the default role value, which hides these columns unless it
        // equals Administrator.
        if (_loggedUser != null && _loggedUser.Role.GetValueOrDefault() == UserRoleUi.Administrator)
        {
            builder.OpenComponent<SimpleColumn<WebsiteUi>>(35);
            builder.AddComponentParameter(36, "For", (Expression<Func<WebsiteUi, object>>)(i => i.ServerName));
            builder.AddComponentParameter(37, "Visible", false);
            builder.AddAttribute(38, "ChildContent", (RenderFragment<WebsiteUi>)(website => LinkCell(website, PageType.ServerHome, website.ServerName)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<WebsiteUi>>(39);
            builder.AddComponentParameter(40, "Title", (string)Loc["Actions"]);
            builder.AddComponentParameter(41, "Align", (ColumnAlign?)ColumnAlign.Right);
            builder.AddComponentParameter(42, "Class", "text-right");
            builder.AddAttribute(43, "ChildContent", (RenderFragment<WebsiteUi>)ActionsCell);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Both SSL cells go through FetchSslCertAsync, so a row makes a single certificate request.
    /// </summary>
    private RenderFragment SslInstalledCell(WebsiteUi website) => builder =>
        RenderAsyncArea<SslCertificateUi?>(builder, 0, _ => FetchSslCertAsync(website), sslCert => content =>
        {
            if (sslCert?.Installed ?? false)
                RenderIndicator(content, 0, Loc["SslInstalled"], "success", IconUi.Check);
        });

    private RenderFragment SslExpirationCell(WebsiteUi website) => builder =>
        RenderAsyncArea<SslCertificateUi?>(builder, 0, _ => FetchSslCertAsync(website), sslCert => content =>
        {
            if (sslCert?.Installed ?? false)
            {
                content.OpenElement(0, "span");
                // A certificate counts as expired when its expiry is earlier than the local
                // current time; otherwise an empty modifier is added after the base class.
                content.AddAttribute(1, "class", "website-expiration " + (sslCert.ExpiryDate < DateTime.Now ? "website-expiration--expired" : string.Empty));
                content.AddContent(2, sslCert.ExpiryDate.ToString("G"));
                content.CloseElement();
            }
        });

    private RenderFragment RedirectionCell(WebsiteUi website) => builder =>
        RenderAsyncArea<string?>(builder, 0, _ => FetchWebSiteRedirectionAsync(website), redirection => content =>
        {
            if (!string.IsNullOrEmpty(redirection))
                RenderIndicator(content, 0, redirection, "success", IconUi.Check);
        });

    /// <summary>
    /// A null row is shown as Unknown with no button. When the user can start and stop sites,
    /// Started offers a pause button, while Paused and Stopped offer a start button.
    /// </summary>
    private RenderFragment WebsiteStatusCell(WebsiteUi website) => builder =>
        RenderAsyncArea<WebsiteStatusRow>(builder, 0, _ => FetchWebSiteStatusAsync(website), statusRow => content =>
        {
            WebsiteStatus status = statusRow?.Status ?? WebsiteStatus.Unknown;
            bool canStartStop = statusRow?.CanStartStop ?? false;

            switch (status)
            {
                // Each guarded case must come before its unguarded twin, or the button branches
                // would never match.
                case WebsiteStatus.Started when canStartStop:
                    RenderStatusButton(content, 0, website, IconUi.Start, "success", WebsiteStatus.Paused, "PauseWebsite");
                    break;

                case WebsiteStatus.Started:
                    // Each branch uses its own sequence number, so switching branches is seen as a
                    // different subtree when the cell re-renders.
                    RenderIndicator(content, 1, LocalizationHelper.Localize(status, null), "success", IconUi.Start);
                    break;

                case WebsiteStatus.Paused when canStartStop:
                    RenderStatusButton(content, 2, website, IconUi.Pause, "warning", WebsiteStatus.Started, "StartWebsite");
                    break;

                case WebsiteStatus.Paused:
                    RenderIndicator(content, 3, LocalizationHelper.Localize(status, null), "warning", IconUi.Pause);
                    break;

                case WebsiteStatus.Stopped when canStartStop:
                    RenderStatusButton(content, 4, website, IconUi.StopCircle, "danger", WebsiteStatus.Started, "StartWebsite");
                    break;

                case WebsiteStatus.Stopped:
                    RenderIndicator(content, 5, LocalizationHelper.Localize(status, null), "danger", IconUi.StopCircle);
                    break;

                case WebsiteStatus.Unknown:
                    RenderIndicator(content, 6, LocalizationHelper.Localize(status, null), "danger", IconUi.Error);
                    break;

                default:
                    RenderIndicator(content, 7, LocalizationHelper.Localize(status, null), "muted", IconUi.Question);
                    break;
            }
        });

    /// <summary>
    /// Started, Stopped and Unknown have their own indicators, and any other value falls back to a
    /// muted question mark.
    /// </summary>
    private RenderFragment AppPoolStatusCell(WebsiteUi website) => builder =>
        RenderAsyncArea<AppPoolStatusUi>(builder, 0, _ => FetchAppPoolStatusAsync(website), appPoolStatus => content =>
        {
            string title = LocalizationHelper.Localize(appPoolStatus, null);

            switch (appPoolStatus)
            {
                case AppPoolStatusUi.Started:
                    RenderIndicator(content, 0, title, "success", IconUi.Start);
                    break;

                case AppPoolStatusUi.Stopped:
                    RenderIndicator(content, 1, title, "danger", IconUi.StopCircle);
                    break;

                case AppPoolStatusUi.Unknown:
                    RenderIndicator(content, 2, title, "danger", IconUi.Error);
                    break;

                default:
                    RenderIndicator(content, 3, title, "muted", IconUi.Question);
                    break;
            }
        });

    /// <summary>
    /// Detaches the row's website through PerformActionAsync; this column appears only for
    /// administrators.
    /// </summary>
    private RenderFragment ActionsCell(WebsiteUi website) => builder =>
    {
        builder.OpenComponent<Shared.FormControls.IconButton>(0);
        builder.AddComponentParameter(1, "Icon", (IconUi?)IconUi.Unlink);
        builder.AddComponentParameter(2, "Class", "website-row-action");
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => DetachWebSite(website)));
        builder.AddComponentParameter(4, "Title", (string)Loc["Detach"]);
        builder.CloseComponent();
    };

    /// <summary>
    /// The link target comes from GetPageUrl, so a page type that cannot be built gives an empty
    /// URL.
    /// </summary>
    private RenderFragment LinkCell(WebsiteUi website, PageType pageType, string? text) => builder =>
    {
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Url", GetPageUrl(website, pageType));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps each async area in a region, so the inner sequence numbers start at 0 on their own;
    /// the callers pass lambdas that discard the cancellation token.
    /// </summary>
    private static void RenderAsyncArea<T>(RenderTreeBuilder builder, int sequence, Func<CancellationToken, Task<T>> load, RenderFragment<T> content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleAsyncArea<T>>(0);
        builder.AddComponentParameter(1, "Data", load);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders an icon inside a tooltip; the modifier selects the colour class, for example
    /// "success" gives website-indicator--success.
    /// </summary>
    private void RenderIndicator(RenderTreeBuilder builder, int sequence, string? title, string modifier, IconUi icon)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Tooltip>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "Placement", TooltipPlacement.Right);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "span");
            content.AddAttribute(1, "class", "website-indicator website-indicator--" + modifier);
            content.OpenElement(2, "i");
            content.AddAttribute(3, "class", Icons.Class(icon, IconSize.Medium));
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The button is disabled while any single-row status change is running, and a click leads to
    /// ChangeWebsiteStatus with the target status chosen by the cell.
    /// </summary>
    private void RenderStatusButton(RenderTreeBuilder builder, int sequence, WebsiteUi website, IconUi icon, string modifier, WebsiteStatus newStatus, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Shared.FormControls.IconButton>(0);
        builder.AddComponentParameter(1, "Icon", (IconUi?)icon);
        builder.AddComponentParameter(2, "Class", "website-status-action website-status-action--" + modifier);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => ChangeWebsiteStatus(website, newStatus)));
        builder.AddComponentParameter(4, "Disabled", _changeWebsiteStatusLoading);
        builder.AddComponentParameter(5, "Title", (string)Loc[titleKey]);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
