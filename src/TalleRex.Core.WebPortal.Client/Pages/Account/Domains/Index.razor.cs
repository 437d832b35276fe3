/*
 * Drives the account's domain list page: it resolves the user, package and organization ids, loads
 * the package context, quotas, provider and permissions in one pass, then builds a bulk-action
 * dropdown from the result. The table pulls its rows through FetchDomainsAsync, and per-row
 * helpers turn each DomainUi into CSS classes, tooltips, labels and navigation URLs. Bulk actions
 * read the table's current selection, call the domain, DNS or email security controllers one
 * domain at a time, and then reload the table. Progress text, per-row loading flags and the
 * background-action subscription are page state shared by these methods, and Dispose undoes the
 * subscription.
 */
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ApiException = TalleRex.Core.WebPortal.Shared.Exceptions.ApiException;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/domains/index")]
public partial class Index :
    ComponentBase,
    IDisposable
{
    #region Fields

    /// <summary>
    /// Domain name suffix that makes the DNS status class, DNS tooltip and expiration text return
    /// empty strings, so these domains show no DNS or expiry state.
    /// </summary>
    private const string ExcludeMicrosoftDomainsEndWith = ".onmicrosoft.com";

    /// <summary>
    /// Bulk actions offered in the dropdown. The list is filled once, by InitActionsDropdown, after
    /// the page data has loaded.
    /// </summary>
    private readonly List<DropdownSelectorItem<DomainAction?>> _actionsList = [];

    /// <summary>
    /// Dropdown items for the instant alias dialog. They are cleared and refilled each time that
    /// dialog opens.
    /// </summary>
    private readonly List<DropdownSelectorItem<int?>> _domainsForInstantAliasList = [];

    /// <summary>
    /// Dropdown items for the email security dialog. Like the alias list, they are rebuilt on every
    /// open.
    /// </summary>
    private readonly List<DropdownSelectorItem<int?>> _emailSecurityRoutesList = [];

    /// <summary>
    /// Per-domain flag for a pending email security ticket request, keyed by domain id.
    /// FetchDomainsAsync keeps its keys in step with the rows of the current page.
    /// </summary>
    private ConcurrentDictionary<int, bool> _securityLoadingForDomain = new();

    private UserUi? _customer;
    private AuthUser? _loggedUser;
    private SimpleTable<DomainUi>? _tableRef;
    private ModalDialog? _instantAliasDialogRef;
    private ModalDialog? _emailSecurityDialogRef;
    private DomainAction? _selectedAction;

    private int? _selectedDomainForInstantAliasId;
    private int? _selectedEmailSecurityRouteId;

    private PackageContextUi? _packageContext;

    /// <summary>
    /// Id of the single row whose detach request is running, or null when none is. Only one row can
    /// show this state at a time.
    /// </summary>
    private int? _detachLoadingForDomain;

    /// <summary>
    /// Set in LoadPageAsync's finally block, so it becomes true even when loading failed.
    /// </summary>
    private bool _isPagePrepared;
    private bool _isActionRunning;
    private string? _actionProgressText;
    /// <summary>
    /// Keeps SubscribeBackgroundActions from attaching the handler twice, because OnParametersSet
    /// can run many times.
    /// </summary>
    private bool _backgroundActionsSubscribed;
    private bool _isDnsLookupDisabled;
    private bool _isRegistrarInfoDisabled;
    private bool _isMsDns;
    private bool _canEditDomains;
    /// <summary>
    /// Backing field for DnsStateBatchLoader, created on first use.
    /// </summary>
    private BatchLoader<int, int, DomainDnsStateUi>? _dnsStateBatchLoader;
    private bool _showNestedSpaceItems;
    private bool _hasPermEmailSecurityRoutes;

    #endregion

    #region Properties

    /// <summary>
    /// Batch loader for DNS zone states of the domains shown in the table
    /// </summary>
    private BatchLoader<int, int, DomainDnsStateUi> DnsStateBatchLoader =>
        _dnsStateBatchLoader ??= new BatchLoader<int, int, DomainDnsStateUi>(
            id => id,
            r => r.DomainId,
            (domainIds, _) => DomainDnsController.GetDomainDnsStates(PackageId!.Value, domainIds));

    #endregion

    #region Parameters

    /// <summary>
    /// Taken from the userId query value. When it is missing, InitDefaultsAsync fills it from the
    /// menu defaults.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Most controller calls on this page read PackageId!.Value, so it must be set, from the query
    /// or from the defaults, before any data loads.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgId { get; set; }

    #endregion

    #region Cascading parameters

    /// <summary>
    /// Supplied by an ancestor component and possibly null on early parameter passes. Subscription
    /// is therefore retried each time parameters are set.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions? BackgroundActions { get; set; }

    #endregion

    #region Inject properties

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IDomainController DomainController { get; set; } = null!;

    [Inject]
    private IDomainDnsController DomainDnsController { get; set; } = null!;

    [Inject]
    private IPackageController PackageController { get; set; } = null!;

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationController { get; set; } = null!;

    [Inject]
    private IEmailSecurityController EmailSecurityController { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IconsService Icons { get; set; } = null!;

    #endregion

    #region Override methods

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        // Runs on every parameter update. The flag check inside makes repeated calls harmless.
        SubscribeBackgroundActions();
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Data loads only after the first render, so that the JS interop calls used for toasts can
        // be made.
        if (!firstRender)
            return;

        await LoadPageAsync();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Loads required data and sets up the page state
    /// </summary>
    private async Task LoadPageAsync()
    {
        // Runs first because the requests below need PackageId and UserId, which may come only
        // from the menu defaults.
        await InitDefaultsAsync();

        try
        {
            // The five requests are started together and awaited as a group. The awaits that
            // follow only unwrap results that are already complete.
            var packageContextTask = PackageController.GetPackageContext(PackageId!.Value);
            var customerTask = UsersController.GetUserInfo(UserId);
            var loggedUserTask = AuthStateProvider.GetCurrentUser();
            var dnsLookupDisabledTask = PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.DomainDnsServicesDisabled);
            var registrarInfoDisabledTask = PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.DomainRegistrarInfoServicesDisabled);

            // If any request faults, WhenAll throws, the catch block shows a toast, and the
            // dropdown is never built.
            await Task.WhenAll(packageContextTask, customerTask, loggedUserTask, dnsLookupDisabledTask, registrarInfoDisabledTask);

            _packageContext = await packageContextTask;
            _customer = await customerTask;
            _loggedUser = await loggedUserTask;
            _isDnsLookupDisabled = await dnsLookupDisabledTask;
            _isRegistrarInfoDisabled = await registrarInfoDisabledTask;

            if (PackageId.HasValue)
            {
                var providerInfo = await PackageController.GetPackageServiceProvider(PackageId.Value, ResourceGroupsUi.Dns);
                // The DNS editor counts as MS DNS only when the provider's editor control equals
                // the string checked here, ignoring case. A null provider gives false.
                _isMsDns = string.Equals(providerInfo?.EditorControl, "MSDNS", StringComparison.OrdinalIgnoreCase);
            }

            // Permissions are flag values. Email security routes need at least the View flag,
            // while editing domains needs the Full flag.
            var mailRoutesPermission = AuthHelper.GetPermission(_loggedUser, PeerPerm.EmailSecurityRoutes);
            _hasPermEmailSecurityRoutes = mailRoutesPermission.HasFlag(RoleAccessTypeUi.View);

            var domainsSetPermission = AuthHelper.GetPermission(_loggedUser, PeerPerm.SpaceDomains);
            _canEditDomains = domainsSetPermission.HasFlag(RoleAccessTypeUi.Full);

            // Must come after _isMsDns and _canEditDomains are set, because the suspend and
            // activate items depend on both.
            InitActionsDropdown(_packageContext);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isPagePrepared = true;
            // Called through InvokeAsync so that the re-render that shows the prepared page is run
            // through the component's dispatcher.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Subscribes to background action completion to refresh the table
    /// </summary>
    private void SubscribeBackgroundActions()
    {
        if (_backgroundActionsSubscribed || BackgroundActions == null)
            return;

        BackgroundActions.ActionCompleted += BackgroundActionsCompleted;
        _backgroundActionsSubscribed = true;
    }

    /// <summary>
    /// Event handler for finished background actions. It does nothing until the table has rendered
    /// and set _tableRef.
    /// </summary>
    private async void BackgroundActionsCompleted(object? sender, EventArgs e)
    {
        if (_tableRef == null)
            return;

        await _tableRef.Reload();
    }

    /// <summary>
    /// Initializes default values from context
    /// </summary>
    private async Task InitDefaultsAsync()
    {
        // Defaults are awaited from a shared lazy value. The ??= operators fill only the ids that
        // the query string left null.
        var defaults = await Menu.Defaults.Value;

        UserId ??= defaults.UserId;
        PackageId ??= defaults.PackageId;
        OrgId ??= defaults.OrgId;
    }

    /// <summary>
    /// Initializes actions dropdown items based on package resource groups
    /// </summary>
    private void InitActionsDropdown(PackageContextUi package)
    {
        // The first item has a null value and acts as the placeholder. OnActionSelected ignores
        // it.
        _actionsList.Add(new DropdownSelectorItem<DomainAction?>(null, Loc["DefaultAction"]));

        _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
            DomainAction.CreateInstantAlias, Loc["CreateInstantAliasAction"]));

        _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
            DomainAction.DeleteInstantAlias, Loc["DeleteInstantAliasAction"]));

        // DNS actions appear only when the package has the DNS resource group. Suspend and
        // activate additionally need an MS DNS editor and full domain permission.
        if (package.Groups.Contains(ResourceGroupsUi.Dns))
        {
            _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                DomainAction.EnableDns, Loc["EnableDnsAction"]));

            _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                DomainAction.DisableDns, Loc["DisableDnsAction"]));

            if (_isMsDns && _canEditDomains)
            {
                _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                    DomainAction.SuspendDns, Loc["SuspendDnsAction"]));

                _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                    DomainAction.ActivateDns, Loc["ActivateDnsAction"]));
            }
        }

        // Email security actions depend only on the package having the EmailSecurity resource
        // group, not on the route permission.
        if (package.Groups.Contains(ResourceGroupsUi.EmailSecurity))
        {
            _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                DomainAction.EnableEmailSecurity, Loc["EnableEmailSecurityAction"]));

            _actionsList.Add(new DropdownSelectorItem<DomainAction?>(
                DomainAction.DisableEmailSecurity, Loc["DisableEmailSecurityAction"]));
        }
    }

    /// <summary>
    /// Handles action selection from dropdown and applies immediately
    /// </summary>
    private async Task OnActionSelected(DomainAction? action)
    {
        // Selecting an item runs it at once. The selection is cleared in finally, so the dropdown
        // returns to the placeholder after each run, whether it succeeds or fails.
        _selectedAction = action;

        if (action == null)
            return;

        try
        {
            _isActionRunning = true;
            await ApplyAction();
        }
        finally
        {
            _isActionRunning = false;
            _selectedAction = null;
        }
    }

    /// <summary>
    /// Returns CSS class for DNS enabled status icon
    /// </summary>
    private string GetDnsEnabledCssClass(DomainUi domain)
    {
        // For example, "contoso.onmicrosoft.com" gets no status class, whatever its DnsValid
        // value.
        if (domain.Name.EndsWith(ExcludeMicrosoftDomainsEndWith, StringComparison.InvariantCultureIgnoreCase))
            return string.Empty;

        return !domain.DnsValid ?
            "ad-status-icon--danger" :
            "ad-status-icon--success";
    }

    /// <summary>
    /// Returns CSS class for email security link when MX records are invalid
    /// </summary>
    private static string GetEmailSecurityCssClass(DomainUi domain)
    {
        // Marked as danger only when an expiration date is known and the MX records are invalid. A
        // domain with no expiration date is never marked.
        return domain is { ExpirationDate: not null, MxValid: false }
            ? "ad-link-action--danger"
            : string.Empty;
    }

    /// <summary>
    /// Returns CSS class for domain expiration date display
    /// </summary>
    private static string GetExpirationCssClass(DomainUi domain)
    {
        // Compares against local time. A null date never counts as expired.
        return domain.ExpirationDate is not null && domain.ExpirationDate < DateTime.Now
            ? "ad-expiration--expired"
            : string.Empty;
    }

    /// <summary>
    /// Returns formatted DNS tooltip text
    /// </summary>
    private string GetDnsTooltip(DomainUi domain)
    {
        // Excluded domains and blank tooltips both give an empty string. Otherwise the
        // server-provided tooltip is returned unchanged.
        if (domain.Name.EndsWith(ExcludeMicrosoftDomainsEndWith, StringComparison.InvariantCultureIgnoreCase))
            return string.Empty;

        if (!string.IsNullOrWhiteSpace(domain.DnsTooltip))
            return domain.DnsTooltip!;

        return string.Empty;
    }

    /// <summary>
    /// Fetches the DNS zone state for a single domain (used by SimpleAsyncArea in MS DNS tables).
    /// </summary>
    private async Task<DnsZoneStateUi> GetDnsStateAsync(DomainUi domain, CancellationToken token)
    {
        // A missing result for the domain maps to Unknown instead of null.
        var result = await DnsStateBatchLoader.LoadAsync(domain.Id, token);
        return result?.State ?? DnsZoneStateUi.Unknown;
    }

    /// <summary>
    /// Returns organization name for domain tooltip
    /// </summary>
    private async Task<string> GetOrgNameAsync(DomainUi domain)
    {
        // Domains without an organization item id get no organization line.
        if (domain.ItemId is null)
            return string.Empty;

        var orgName = await OrganizationController.GetO365DefaultDomainName(domain.ItemId.Value);
        return $"{Loc["Organization"]}: {orgName}";
    }

    /// <summary>
    /// Returns formatted domain expiration date string
    /// </summary>
    private string GetDomainExpirationDate(DomainUi domain)
    {
        var expirationDate = domain.ExpirationDate;
        var lastUpdateDate = domain.LastUpdateDate;

        // The checks run in order: excluded suffix gives empty text, a past date gives "Expired",
        // a known date gives the short date in the current culture, no date and no last update
        // gives "NotChecked", and no date after an update gives "NotExist".
        if (domain.Name.EndsWith(ExcludeMicrosoftDomainsEndWith, StringComparison.InvariantCultureIgnoreCase))
            return string.Empty;

        if (expirationDate is not null && expirationDate < DateTime.Now)
            return Loc["Expired"];

        return expirationDate is not null
            ? expirationDate.Value.ToShortDateString()
            : lastUpdateDate is null
                ? Loc["NotChecked"]
                : Loc["NotExist"];
    }

    /// <summary>
    /// Returns tooltip content for domain info column
    /// </summary>
    private async Task<string> GetDomainTooltipAsync(DomainUi domain)
    {
        // Loads the zone records of this one domain each time the tooltip is requested.
        var records = await DomainDnsController.GetDnsZoneRecords(domain.Id);
        var sb = new System.Text.StringBuilder();

        // A platform administrator sees the registrar even when the package's registrar info quota
        // hides it from others.
        var isPlatformAdmin = _loggedUser?.Role == UserRoleUi.Administrator;

        // Show registrar only if it's enabled or if the user is a platform admin
        if (!string.IsNullOrEmpty(domain.RegistrarName) && (!_isRegistrarInfoDisabled || isPlatformAdmin))
        {
            sb.AppendLine($"Registrar: {domain.RegistrarName}");
        }

        // Duplicate records with the same type and data are listed once. For example, two
        // identical A records produce a single "A: ..." line.
        foreach (var record in records.DistinctBy(r => new { r.RecordType, r.RecordData }))
        {
            sb.AppendLine($"{record.RecordType}: {record.RecordData}");
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns translated domain type name
    /// </summary>
    private string GetDomainTypeName(DomainUi domain)
    {
        // Pointer is checked first, so a domain that is both a pointer and a subdomain is labelled
        // as an alias.
        if (domain.IsDomainPointer)
        {
            return Loc["DomainAlias"];
        }

        return domain.IsSubDomain ? Loc["SubDomain"] : Loc["TopLevelDomain"];
    }

    /// <summary>
    /// Returns navigation URL for the given page type and domain row
    /// </summary>
    private string GetPageUrl(DomainUi? domain, PageType pageType)
    {
        // Every case except DomainAdd requires a row. A null row, or any other page type, falls
        // through to default and returns an empty URL.
        var queryParams = new QueryParams();

        var userId = UserId;
        var packageId = PackageId;
        Control control;

        switch (pageType)
        {
            case PageType.DomainAdd:
                control = Control.SpaceDomains_Add;
                break;
            // Nullable ids such as ItemId become an empty string from ToString when null, so the
            // query value is then blank.
            case PageType.DomainEdit when domain != null:
                control = Control.SpaceDomains_EditItem;
                queryParams.Add(QueryParam.Domains_DomainId, domain.Id.ToString());
                break;
            case PageType.WebsiteEdit when domain != null:
                control = Control.SpaceWebSites_EditItem;
                queryParams.Add(QueryParam.Id, domain.WebSiteId.ToString());
                break;
            case PageType.MailDomains when domain != null:
                control = Control.SpaceMailDomains_Index;
                queryParams.Add(QueryParam.Domains_ItemId, domain.MailDomainId.ToString());
                break;
            case PageType.ExchangeServerDomains when domain != null:
                control = Control.SpaceExchangeServer_O365DomainSettings;
                queryParams.Add(QueryParam.Domains_ItemId, domain.ItemId.ToString());
                queryParams.Add(QueryParam.Domains_DomainId, domain.Id.ToString());
                break;
            case PageType.ExchangeServerOrganization when domain != null:
                control = Control.SpaceExchangeServer_OrgDomains;
                queryParams.Add(QueryParam.Domains_ItemId, domain.ItemId.ToString());
                break;
            case PageType.ServerEdit when domain != null:
                control = Control.Servers_EditServer;
                queryParams.Add(QueryParam.Id, domain.ServerId.ToString());
                break;
            // Package and user home links swap in the row's own package or user id, in place of
            // the page's. OrgId always comes from the page.
            case PageType.PackageHome when domain != null:
                control = Control.SpaceHome_Index;
                packageId = domain.PackageId;
                break;
            case PageType.UserHome when domain != null:
                control = Control.Home_Index;
                userId = domain.UserId;
                break;
            default:
                return "";
        }

        return UrlInfo.BuildUrl(control, userId, packageId, OrgId, queryParams);
    }

    /// <summary>
    /// Returns navigation URL for domain web site link
    /// </summary>
    private string GetWebSitePageUrl(DomainWebSiteUi domainWebSite)
    {
        var queryParams = new QueryParams();

        var userId = UserId;
        var packageId = PackageId;

        // The id is formatted with the invariant culture, so the query value does not depend on
        // the user's locale.
        queryParams.Add(QueryParam.Id, domainWebSite.WebSiteId.ToString(CultureInfo.InvariantCulture));

        return UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem, userId, packageId, OrgId, queryParams);
    }

    /// <summary>
    /// Determines whether tooltip should be shown for a domain row
    /// </summary>
    private bool CanDisplayDnsTooltip(DomainUi domain)
    {
        var expirationDate = domain.ExpirationDate;

        // Returns true only for a top-level domain that is neither an instant alias nor a pointer
        // and whose known expiration date is still in the future.
        if (domain is null || domain.IsSubDomain || domain.IsInstantAlias || domain.IsDomainPointer)
        {
            return false;
        }

        if (expirationDate is not null && expirationDate < DateTime.Now)
        {
            return false;
        }

        if (expirationDate is not null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the email security admin tab for the selected domain with a single-use auth ticket.
    /// </summary>
    private async Task OpenEmailTab(DomainUi domain)
    {
        try
        {
            // Turns on the row's loading flag before the ticket request. The finally block turns
            // it off again on success, failure or non-success status.
            _securityLoadingForDomain.AddOrUpdate(domain.Id, true, (id, val) => val = true);

            var result = await EmailSecurityController.GetAuthTicket(
                PackageId!.Value,
                EmailSecurityAuthType.SecurityReport,
                domain.Id.ToString());

            // On any non-success status nothing opens and no message is shown. On success, the
            // ticket result is passed to window.open for a new tab.
            if (result.Status == EmailSecurityStatusUi.Success)
            {
                await JS.InvokeVoidAsync("open", result.Result, "_blank");
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _securityLoadingForDomain.AddOrUpdate(domain.Id, false, (id, val) => val = false);
        }
    }

    /// <summary>
    /// Applies the selected action to the domains from the table.
    /// </summary>
    private async Task ApplyAction()
    {
        // Requires the table to have rendered. With no rows selected, only an error toast is
        // shown.
        var selectedDomains = _tableRef!.Selected;

        if (selectedDomains.Count == 0)
        {
            await JS.ToastError(Loc["SelectDomainsToApplyActionDesc"]);
            return;
        }

        // A deferred query over the selection. EnableDns enumerates it later. The other actions
        // read _tableRef.Selected again themselves.
        var ids = selectedDomains.Select(i => i.Id);

        switch (_selectedAction)
        {
            case DomainAction.EnableDns:
                await EnableDns(ids, enable: true);
                break;
            case DomainAction.DisableDns:
                await EnableDns(ids, enable: false);
                break;
            case DomainAction.SuspendDns:
                await SuspendOrActivateDns(suspend: true);
                break;
            case DomainAction.ActivateDns:
                await SuspendOrActivateDns(suspend: false);
                break;
            // These two cases only open a dialog. No domain is changed until that dialog's own
            // handler runs.
            case DomainAction.CreateInstantAlias:
                await ShowInstantAliasDialog();
                break;
            case DomainAction.DeleteInstantAlias:
                await DeleteInstantAliasForSelectedDomains();
                break;
            case DomainAction.EnableEmailSecurity:
                await ShowSecurityEmailDialog();
                break;
            case DomainAction.DisableEmailSecurity:
                await DisableEmailSecurityForSelectedDomains();
                break;
        }
    }

    /// <summary>
    /// Shows dialog for creating instant alias with domain selection.
    /// </summary>
    private async Task ShowInstantAliasDialog()
    {
        if (PackageId == null)
            return;

        var domainsForInstantAlias = await DomainController.GetDomainsForInstantAlias(PackageId.Value);

        // The list and the chosen id are reset, so a target picked in an earlier opening does not
        // carry over.
        _domainsForInstantAliasList.Clear();
        _selectedDomainForInstantAliasId = null;

        foreach (var domain in domainsForInstantAlias)
        {
            _domainsForInstantAliasList.Add(
                new DropdownSelectorItem<int?>(domain.Id, domain.Name));
        }

        await _instantAliasDialogRef!.OpenDialog();
    }

    /// <summary>
    /// Shows dialog for enabling email security with route selection.
    /// </summary>
    private async Task ShowSecurityEmailDialog()
    {
        if (PackageId == null)
            return;

        var emailSecurityRoutes = await EmailSecurityController.GetEmailSecurityRoutesByPackageId(PackageId.Value);

        // Same reset as the alias dialog, so a route picked earlier does not carry over.
        _emailSecurityRoutesList.Clear();
        _selectedEmailSecurityRouteId = null;

        foreach (var route in emailSecurityRoutes)
        {
            _emailSecurityRoutesList.Add(
                new DropdownSelectorItem<int?>(route.Id, route.Name));
        }

        await _emailSecurityDialogRef!.OpenDialog();
    }

    /// <summary>
    /// Enables email security for the selected domains.
    /// </summary>
    private async Task EnableEmailSecurityForSelectedDomains()
    {
        // A route must have been picked in the dialog. Otherwise an error toast is shown and
        // nothing is sent.
        if (_selectedEmailSecurityRouteId == null)
        {
            await JS.ToastError(Loc["SelectEmailSecurityRouteError"]);
            return;
        }

        await PerformActionAsync(async () =>
        {
            var domainsToProcess = _tableRef!.Selected;
            foreach (var domain in domainsToProcess)
            {
                // A per-domain email wins. Without one, the customer's email loaded in
                // LoadPageAsync is used.
                var email = domain.EmailSecurityEmail ?? _customer!.Email;
                // Calls run one domain at a time. The first failure stops the loop, and
                // PerformActionAsync reports it; domains already processed stay changed.
                await DomainController.EnableEmailSecurity(domain.Id, _selectedEmailSecurityRouteId!.Value, email);
            }
            await _tableRef.Reload(true);
        }, Loc["EnablingEmailSecurityDesc"]);
    }

    /// <summary>
    /// Disables email security for the selected domains after confirmation.
    /// </summary>
    private async Task DisableEmailSecurityForSelectedDomains()
    {
        // The confirmation lists every selected name joined by ", ". For example, two rows "a.com"
        // and "b.com" give "a.com, b.com".
        var domainNames = string.Join(", ", _tableRef!.Selected.Select(domain => domain.Name));
        var confirmationText = LocalizationHelper.LocalizeFormat<Index>(this, "DisableEmailSecurityConfirm", domainNames);

        var isConfirmed = await JS.ConfirmYesNo(confirmationText);
        if (!isConfirmed)
            return;

        await PerformActionAsync(async () =>
        {
            var domainsToProcess = _tableRef.Selected;
            foreach (var domain in domainsToProcess)
            {
                await DomainController.DisableEmailSecurity(domain.Id);
            }
            await _tableRef.Reload(true);
        }, Loc["DisablingEmailSecurityDesc"]);
    }

    /// <summary>
    /// Creates instant alias for the selected domains with the chosen target domain.
    /// </summary>
    private async Task CreateInstantAliasForSelectedDomains()
    {
        // A target domain must have been chosen in the dialog. Otherwise an error toast is shown
        // and nothing is created.
        if (_selectedDomainForInstantAliasId == null)
        {
            await JS.ToastError(Loc["SelectDomainForInstantAliasError"]);
            return;
        }

        await PerformActionAsync(async () =>
        {
            var domainsToProcess = _tableRef!.Selected;
            foreach (var domain in domainsToProcess)
            {
                // Skip the target domain itself and domains that are already instant aliases or domain pointers
                if (_selectedDomainForInstantAliasId == domain.Id || domain.IsDomainPointer || domain.IsInstantAlias)
                    continue;

                // The chosen target id is passed first and each selected domain's id second.
                await DomainController.CreateDomainInstantAlias(_selectedDomainForInstantAliasId!.Value, domain.Id);
            }
            await _tableRef.Reload(true);
        }, Loc["CreatingInstantAliasDesc"]);
    }

    /// <summary>
    /// Deletes instant alias for the selected domains.
    /// </summary>
    private async Task DeleteInstantAliasForSelectedDomains()
    {
        await PerformActionAsync(async () =>
        {
            var domainsToProcess = _tableRef!.Selected;
            foreach (var domain in domainsToProcess)
            {
                // Called for every selected row, including rows that have no instant alias.
                await DomainController.DeleteDomainInstantAlias(domain.Id);
            }
            await _tableRef.Reload(true);
        }, Loc["DeletingInstantAliasDesc"]);
    }

    /// <summary>
    /// Enables or disables DNS for the selected domains.
    /// </summary>
    private async Task EnableDns(IEnumerable<int> domainIds, bool enable)
    {
        await PerformActionAsync(async () =>
        {
            // Domains are handled in order. A failure stops the loop, and PerformActionAsync shows
            // the error.
            foreach (var domainId in domainIds)
            {
                if (enable)
                {
                    await DomainDnsController.EnableDomainDns(domainId);
                }
                else
                {
                    await DomainDnsController.DisableDomainDns(domainId);
                }
            }
            await _tableRef!.Reload(true);
        }, Loc["ChangingDomainDnsDesc"]);
    }

    /// <summary>
    /// Suspends or resumes DNS for the selected zones. Only zones currently managed by DNS are
    /// processed; the rest are skipped with a notice.
    /// </summary>
    /// <param name="suspend">True to suspend, false to resume.</param>
    private async Task SuspendOrActivateDns(bool suspend)
    {
        // Only rows with DNS enabled are sent. For example, with 5 selected and 3 DNS-enabled
        // rows, skippedNoDns is 2.
        var eligibleDomains = _tableRef!.Selected.Where(d => d.DnsEnabled).ToList();
        var skippedNoDns = _tableRef.Selected.Count - eligibleDomains.Count;

        if (eligibleDomains.Count == 0)
        {
            await JS.ToastError(Loc["NoDomainsWithDnsEnabledError"]);
            return;
        }

        var domainNames = string.Join(", ", eligibleDomains.Select(d => d.Name));
        var confirmKey = suspend ? "SuspendDnsConfirm" : "ActivateDnsConfirm";
        var confirmationText = LocalizationHelper.LocalizeFormat<Index>(this, confirmKey, domainNames);

        var isConfirmed = await JS.ConfirmYesNo(confirmationText, Icons.Class(suspend ? IconUi.TriangleExclamation : IconUi.Play, IconSize.Medium));
        if (!isConfirmed)
            return;

        // Set and rendered before the loop so the spinner text shows while requests run. The
        // finally block clears it.
        _actionProgressText = suspend ? Loc["SuspendingDomainDnsDesc"] : Loc["ActivatingDomainDnsDesc"];
        StateHasChanged();

        try
        {
            var unsupportedCount = 0;
            foreach (var domain in eligibleDomains)
            {
                // Only a "not supported" API error is counted and the loop continues. Any other
                // exception leaves the loop and reaches the outer catch.
                try
                {
                    if (suspend)
                        await DomainDnsController.SuspendDomainDns(domain.Id);
                    else
                        await DomainDnsController.ActivateDomainDns(domain.Id);
                }
                catch (ApiException ex) when (IsDnsSuspendNotSupported(ex))
                {
                    unsupportedCount++;
                }
            }

            // Continuing the example, with one unsupported zone: notProcessed = 2 + 1 = 3 and
            // processed = 3 - 1 = 2. The warning is then formatted with 2, 5 and 3.
            var notProcessed = skippedNoDns + unsupportedCount;
            var processed = eligibleDomains.Count - unsupportedCount;
            if (notProcessed == 0)
            {
                await JS.ToastSuccess(suspend ? Loc["SuspendDnsSuccess"] : Loc["ActivateDnsSuccess"]);
            }
            else
            {
                await JS.ToastWarning(LocalizationHelper.LocalizeFormat<Index>(
                    this,
                    suspend ? "SuspendDnsPartialSuccess" : "ActivateDnsPartialSuccess",
                    processed,
                    _tableRef.Selected.Count,
                    notProcessed));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _actionProgressText = null;
            await _tableRef.Reload();
        }
    }

    /// <summary>
    /// Determines whether the API rejected a DNS suspend/resume request because the zone's DNS
    /// provider does not support it.
    /// </summary>
    /// <param name="ex">The API exception raised by the controller.</param>
    private static bool IsDnsSuspendNotSupported(ApiException ex)
    {
        // Matches when any error message contains either phrase, ignoring case. No errors, or an
        // empty list, give false.
        if (ex?.Errors == null || ex.Errors.Length == 0)
            return false;

        foreach (var error in ex.Errors)
        {
            var message = error?.Message ?? string.Empty;
            if (message.IndexOf("does not support suspending a zone", StringComparison.OrdinalIgnoreCase) >= 0 ||
                message.IndexOf("does not support resuming a zone", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Detaches a single domain (alias) from its parent domain after confirmation.
    /// </summary>
    /// <param name="domain">The domain row being detached.</param>
    private async Task DetachDomain(DomainUi domain)
    {
        // The domain name fills the localized confirm text. A null name becomes empty.
        var confirmationText = Loc["DetachConfirm", domain.Name ?? string.Empty];
        var isConfirmed = await JS.Confirm(confirmationText, Icons.Class(IconUi.Unlink, IconSize.Medium));
        if (!isConfirmed)
            return;

        try
        {
            // Set before the request so the row shows its loading state. The finally block resets
            // it even if the confirm-to-request path fails.
            _detachLoadingForDomain = domain.Id;
            // No spinner text is passed, so only the row state and the custom success toast mark
            // this action.
            await PerformActionAsync(async () =>
            {
                await DomainController.DetachDomain(domain.Id);
            }, successMessage: Loc["DetachSuccessMessage"]);
        }
        finally
        {
            _detachLoadingForDomain = null;
        }
    }

    /// <summary>
    /// Fetches the first web site linked to a domain row (used by SimpleAsyncArea in table).
    /// </summary>
    /// <param name="domain">Domain row whose web site is requested.</param>
    /// <returns>The linked web site, or null when none exists.</returns>
    private Task<DomainWebSiteUi?> FetchDomainWebSiteAsync(DomainUi domain)
    {
        // Returns the controller's task directly. The caller awaits it.
        return DomainController.GetFirstDomainWebSite(domain.Id);
    }

    /// <summary>
    /// Provides paged domain data for the table component.
    /// </summary>
    private async Task<SimpleTablePagedData<DomainUi>> FetchDomainsAsync(SimpleTablePagedFilter filter)
    {
        var pagedListFilter = new TableSearchPagedFilter
        {
            FilterColumn = filter.FilterColumn,
            FilterValue = filter.FilterValue,
            OrderBy = filter.OrderBy,
            PageIndex = filter.PageIndex,
            PageSize = filter.PageSize
        };

        // The nested space items flag is sent with each page request, so toggling it changes which
        // domains the server returns.
        var pagedList = await DomainController.GetDomainsPagedList(PackageId!.Value, pagedListFilter, _showNestedSpaceItems);

        var currentDomainIds = pagedList.Data.Select(x => x.Id).ToHashSet();

        // Ids no longer on the page are removed. ToList copies the keys first so removal does not
        // affect the enumeration.
        foreach (var staleId in _securityLoadingForDomain.Keys.Except(currentDomainIds).ToList())
            _securityLoadingForDomain.TryRemove(staleId, out _);

        // TryAdd leaves existing flags as they are. For example, with page ids {1, 2} and old keys
        // {2, 3} holding 2 = true, key 3 is dropped, 1 is added as false, and 2 stays true.
        foreach (var domainId in currentDomainIds)
            _securityLoadingForDomain.TryAdd(domainId, false);

        return new SimpleTablePagedData<DomainUi>
        {
            Data = pagedList.Data,
            Total = pagedList.Total
        };
    }

    /// <summary>
    /// Executes an action with loading state management and error handling
    /// </summary>
    /// <param name="asyncAction">Action to execute</param>
    /// <param name="spinnerText">Text shown while action is running</param>
    /// <param name="successMessage">Optional custom success message</param>
    private async Task PerformActionAsync(Func<Task> asyncAction, string? spinnerText = null, string? successMessage = null)
    {
        // StateHasChanged runs before the action is awaited, so the spinner text renders while it
        // runs.
        _actionProgressText = spinnerText;
        StateHasChanged();

        try
        {
            await asyncAction();
            await JS.ToastSuccess(successMessage ?? Loc["SuccessActionDesc"]);
        }
        catch (ApiException ex) when (IsCloudflareZoneNotConfigured(ex))
        {
            await JS.ToastWarning(Loc["Warning_CloudflareZoneNotConfigured"]);
            return;
        }
        catch (Exception ex)
        {
            // Any other failure gives an error toast and no success toast.
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // The table reloads after every outcome, including after actions that already reloaded
            // it themselves.
            _actionProgressText = null;
            await _tableRef!.Reload();
        }
    }

    /// <summary>
    /// Determines whether the error indicates a missing Cloudflare zone upstream
    /// (raised when DNS hasn't been configured in Cloudflare for the domain).
    /// </summary>
    /// <param name="ex">The API exception raised by the operation.</param>
    private static bool IsCloudflareZoneNotConfigured(ApiException ex)
    {
        // Both phrases must appear in the same error message, ignoring case. No errors, or an
        // empty list, give false.
        if (ex?.Errors == null || ex.Errors.Length == 0)
            return false;

        foreach (var error in ex.Errors)
        {
            var message = error?.Message ?? string.Empty;
            if (message.IndexOf("Cloudflare zone", StringComparison.OrdinalIgnoreCase) >= 0 &&
                message.IndexOf("was not found", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the checkbox value used by FetchDomainsAsync, then reloads the table so the server is
    /// asked again.
    /// </summary>
    private async Task ShowNestedSpaceItemsChanged(bool isChecked)
    {
        _showNestedSpaceItems = isChecked;
        await _tableRef!.Reload(true);
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Detaches the handler from the cascading BackgroundActions so finished actions no longer
        // reload a page that has been disposed.
        if (_backgroundActionsSubscribed && BackgroundActions != null)
        {
            BackgroundActions.ActionCompleted -= BackgroundActionsCompleted;
            _backgroundActionsSubscribed = false;
        }
    }
    #endregion
}
