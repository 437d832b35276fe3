/*
 * Renders the DNS zone records page for one domain, chosen by the id query value. The first render
 * shows a spinner; LoadPageAsync then runs after that render. It fills missing user, package and
 * organisation ids from the menu defaults, fetches the domain and the current user, and decides
 * whether the SOA records panel appears. Once loading ends, the page shows either a not-found
 * message, when no domain was loaded, or a header, a Cloudflare nameserver banner, the optional
 * SOA panel and the records grid. The panel asks the grid to reload through a captured component
 * reference, and the grid reports Cloudflare errors back to the banner through this component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Components;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.DnsRecords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/domains/dns-records")]
public class Index : ComponentBase
{
    #region Properties

    [Inject] private IStringLocalizer<Index> Loc { get; set; }
    [Inject] private IDomainController DomainController { get; set; }
    [Inject] private IDomainRegistrarController DomainRegistrarController { get; set; }
    [Inject] private IPackageController PackageController { get; set; }
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Inject] private IconsService Icons { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }

    /// <summary>
    /// Without an id nothing is fetched, so the page goes straight to the not-found message.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? DomainId { get; set; }

    /// <summary>
    /// May be null in the query; InitDefaultsAsync then replaces a null with the menu default, as
    /// it does for PackageId and OrgId.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgId { get; set; }

    #endregion Properties


    #region Fields

    /// <summary>
    /// Added to each HTML element this page opens itself, so the page's scoped styles match those
    /// elements; child components do not receive it here.
    /// </summary>
    private const string ScopeAttribute = "b-jcuhd1ol0w";

    /// <summary>
    /// Set by the reference capture on the grid, so it stays null until a domain has loaded and the
    /// grid has rendered once.
    /// </summary>
    private DnsRecordsGrid _dnsRecordsGridRef;
    private MessageBoxMessage[] _defaultMessages;
    private DomainUi _domain;
    /// <summary>
    /// Holds the last message reported by the grid; it is passed to the banner as ExternalError.
    /// </summary>
    private string _cloudflareError;
    private AuthUser? _currentUser;
    private RoleAccessTypeUi? _currentUserAccessType;
    private bool _soaRecordsPanelVisible;
    private bool _isLoading;

    #endregion Fields


    #region Ctor

    /// <summary>
    /// The spinner is shown only when there is an id to load. With no id, _domain stays null and
    /// the first render already shows the not-found message.
    /// </summary>
    protected override void OnInitialized()
    {
        InitDefaultMessages();
        _isLoading = DomainId.HasValue;
    }

    /// <summary>
    /// Loading starts only after the first render, so the spinner is visible while the requests
    /// run; later renders do not reload.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;

        await LoadPageAsync();
    }

    #endregion Ctor


    #region Render

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers in these builders must stay fixed constants, distinct within each
        // builder method, because the renderer matches them between renders to compute diffs.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "dns-records-page");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.DnsZoneRecords);
        builder.AddComponentParameter(5, "AccessControl", Control.SpaceDomains_EditItem);
        builder.AddComponentParameter(6, "Access", default(AuthAccessType));
        builder.AddComponentParameter(7, "CustomIconClass", "brilalin-world");
        builder.AddComponentParameter(8, "GetTitle", new Func<string, string>(_ => Loc["PageTitle"].Value));
        builder.AddComponentParameter(9, "ContainerClass", "");
        builder.AddComponentParameter(10, "BodyClass", "panel-content");
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "dr-loading");
            builder.AddAttribute(14, "role", "status");
            builder.AddAttribute(15, "aria-live", "polite");
            builder.AddAttribute(16, ScopeAttribute);
            builder.OpenComponent<Spinner>(17);
            builder.AddComponentParameter(18, "CustomLabel", Loc["LoadingDnsRecords"].Value);
            builder.AddComponentParameter(19, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // Reached when there was no id, GetDomain returned null or a load step threw; the default
        // message then reports the domain as not found.
        if (_domain is null)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "dr-message");
            builder.AddAttribute(22, ScopeAttribute);
            builder.OpenComponent<MessageBox>(23);
            builder.AddComponentParameter(24, "Visible", true);
            builder.AddComponentParameter(25, "DefaultMessages", _defaultMessages);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "dr-header");
        builder.AddAttribute(28, ScopeAttribute);

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "dr-header-info");
        builder.AddAttribute(31, ScopeAttribute);
        builder.OpenElement(32, "h3");
        builder.AddAttribute(33, ScopeAttribute);
        builder.AddContent(34, Loc["DnsZoneSection"].Value);
        builder.CloseElement();
        builder.OpenElement(36, "p");
        builder.AddAttribute(37, ScopeAttribute);
        builder.AddContent(38, GetAsciiDomainName());
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<LinkButton>(40);
        builder.AddComponentParameter(41, "Class", "btn btn-outline-secondary dr-header-btn");
        builder.AddComponentParameter(42, "IconClass", "brilalin-arrow dr-arrow-left");
        builder.AddComponentParameter(43, "Url", GetEditDomainPageUrl());
        builder.AddAttribute(44, "ChildContent", (RenderFragment)(linkContent =>
            linkContent.AddContent(45, Loc["BackToDomainBtn"].Value)));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "dr-banner");
        builder.AddAttribute(48, ScopeAttribute);
        builder.OpenComponent<CloudflareNameserverBanner>(49);
        builder.AddComponentParameter(50, "DomainId", _domain.Id);
        builder.AddComponentParameter(51, "ExternalError", _cloudflareError);
        builder.CloseComponent();
        builder.CloseElement();

        // Stays false unless CheckSoaRecordsPanelVisibilityAsync completed its checks and set it
        // true.
        if (_soaRecordsPanelVisible)
        {
            builder.OpenComponent<SoaRecordsPanel>(52);
            builder.AddComponentParameter(53, "UserId", UserId);
            builder.AddComponentParameter(54, "PackageId", PackageId);
            builder.AddComponentParameter(55, "Domain", _domain);
            builder.AddComponentParameter(56, "UserAccessType", _currentUserAccessType);
            builder.AddComponentParameter(57, "OnReloadRequested", EventCallback.Factory.Create(this, HandleDnsGridReload));
            builder.CloseComponent();
        }

        builder.OpenComponent<DnsRecordsGrid>(58);
        builder.AddComponentParameter(59, "Domain", _domain);
        builder.AddComponentParameter(60, "PackageId", PackageId);
        builder.AddComponentParameter(61, "OnCloudflareError", EventCallback.Factory.Create<string>(this, HandleCloudflareError));
        // Keeps the grid instance so HandleDnsGridReload can call it when the SOA panel requests a
        // reload.
        builder.AddComponentReferenceCapture(62, value => _dnsRecordsGridRef = (DnsRecordsGrid)value);
        builder.CloseComponent();
    }

    #endregion Render


    #region Private methods

    private async Task LoadPageAsync()
    {
        if (!DomainId.HasValue) return;

        // The order matters: the defaults must fill PackageId before the visibility check reads
        // it, and the domain and user must exist before that check uses them. An exception in any
        // step skips the remaining steps and is shown as a toast.
        try
        {
            await InitDefaultsAsync();
            await FetchDomainAsync();
            await FetchCurrentUserAsync();
            await CheckSoaRecordsPanelVisibilityAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Runs even after a failure, so the spinner never stays up. The render is requested
            // through InvokeAsync because this runs after awaited calls.
            _isLoading = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task InitDefaultsAsync()
    {
        var defaults = await Menu.Defaults.Value;

        // Only null values are replaced, so ids given in the query win over the menu defaults.
        UserId ??= defaults.UserId;
        PackageId ??= defaults.PackageId;
        OrgId ??= defaults.OrgId;
    }

    private void InitDefaultMessages()
    {
        _defaultMessages = new MessageBoxMessage[]
        {
            new()
            {
                Message = Loc["DomainNotFound"],
                Type = MessageBoxType.Danger,
                Exception = new InvalidOperationException("Invalid operation")
            }
        };
    }

    /// <summary>
    /// The result is stored as returned, so a null domain leads to the not-found message.
    /// </summary>
    private async Task FetchDomainAsync()
    {
        if (!DomainId.HasValue) return;

        var domain = await DomainController.GetDomain(DomainId.Value);
        _domain = domain;
    }

    private async Task FetchCurrentUserAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();
        // Reduces the user to the access level for space domains; the SOA check later requires its
        // Edit flag.
        _currentUserAccessType = AuthHelper.GetPermission(_currentUser, PeerPerm.SpaceDomains);
    }

    private async Task CheckSoaRecordsPanelVisibilityAsync()
    {
        // Leaves the panel hidden when there is no domain or no package, because the package
        // checks need both.
        if (_domain is null || !PackageId.HasValue) return;

        // A null access type also hides the panel. The Edit check comes first, so even an
        // administrator without Edit never sees the panel.
        if (_currentUserAccessType?.HasFlag(RoleAccessTypeUi.Edit) != true)
        {
            _soaRecordsPanelVisible = false;
            return;
        }

        var packageContext = await PackageController.GetPackageContext(PackageId.Value);
        var hasDnsFeature = packageContext.Groups.Contains(ResourceGroupsUi.DNS);
        // ZoneItemId must be a positive value. For example, a package with the DNS group but a
        // ZoneItemId of 0 or null gives false here.
        var hasDnsRecordsFeature = hasDnsFeature && _domain.ZoneItemId is > 0;

        var registeredDomainId = await DomainRegistrarController.GetRegisteredDomainId(_domain.Id);
        // Both registrar calls always run: the enabled check is awaited before the && is tested.
        var isUsingRegistrar = (await DomainRegistrarController.DomainRegistrarEnabled(PackageId.Value)) && registeredDomainId.HasValue;
        var hasDnsProviderQuota = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.CloudFlareDns);

        // Any one reason is enough. For example, a user with Edit rights whose package lacks the
        // DNS group and who does not use a registrar still sees the panel when the role is
        // Administrator.
        _soaRecordsPanelVisible = isUsingRegistrar || (hasDnsRecordsFeature && hasDnsProviderQuota) || _currentUser?.Role is TalleRex.Core.WebPortal.Dto.Users.UserRoleUi.Administrator;
    }

    private string GetAsciiDomainName()
    {
        if (_domain is null) return string.Empty;

        var name = _domain.Name;

        // For "bücher.example" this shows "xn--bcher-kva.example (bücher.example)". A plain ASCII
        // name is shown as it is.
        if (IsIdnDomain(name))
            name = $"{UnicodeToAscii(name)} ({name})";

        return name ?? string.Empty;
    }

    /// <summary>
    /// A name counts as internationalised when its ASCII mapping differs from the input, ignoring
    /// case. Any mapping error is treated as not internationalised, so invalid names are shown
    /// unchanged.
    /// </summary>
    private static bool IsIdnDomain(string domainName)
    {
        // Null or empty names are treated as not internationalised, so GetAsciiDomainName shows
        // them without mapping.
        if(string.IsNullOrEmpty(domainName))
            return false;

        try
        {
            var idn = new System.Globalization.IdnMapping();
            var asciiValue = idn.GetAscii(domainName);
            return !string.Equals(asciiValue, domainName, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static string UnicodeToAscii(string domainName)
    {
        // There is no catch here. The only caller reaches this method after IsIdnDomain has mapped
        // the same name without error.
        if (string.IsNullOrEmpty(domainName))
            return string.Empty;

        var idn = new System.Globalization.IdnMapping();
        return idn.GetAscii(domainName);
    }

    private string GetEditDomainPageUrl()
    {
        var qp = new QueryParams();

        if (DomainId.HasValue)
            qp.Add(QueryParam.Domains_DomainId, DomainId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

        // The link carries the current user, package and organisation ids, so the edit page opens
        // in the same context.
        return UrlInfo.BuildUrl(Control.SpaceDomains_EditItem, UserId, PackageId, OrgId, qp);
    }

    /// <summary>
    /// Does nothing before the grid has rendered. The refresh task is started and not awaited, so
    /// the callback returns at once.
    /// </summary>
    private void HandleDnsGridReload() =>
        _dnsRecordsGridRef?.RefreshGridAsync();

    private Task HandleCloudflareError(string message)
    {
        // The callback was created with this component as its receiver, so the component
        // re-renders after this handler and the banner receives the new message.
        _cloudflareError = message;
        return Task.CompletedTask;
    }

    #endregion Private methods
}
