/*
 * Blazor page, built in code with RenderTreeBuilder, that walks a user through adding a domain or
 * subdomain to a package. After the first render it fills any missing userId or packageId from
 * menu defaults, loads user and package settings in parallel, and then replaces the spinner with
 * the form. The user first picks a type card; the settings panels then edit the shared _model
 * directly. A valid submit runs extra checks, converts _model into the provisioning DTO, sends it,
 * and returns to the domains list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add;

/// <summary>
/// Only authorized users reach this page; userId and packageId may come from the query string.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/domains/add")]
public class Index : ComponentBase
{
    [Inject] protected IStringLocalizer<Index> Loc { get; set; }
    [Inject] protected IDomainController DomainController { get; set; }
    [Inject] protected IDomainDnsController DomainDnsController { get; set; }
    [Inject] protected IPackageController PackageController { get; set; }
    [Inject] protected IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IWebPoliciesController WebPoliciesController { get; set; }
    [Inject] private IConnectWiseController ConnectWiseController { get; set; }
    [Inject] private IconsService Icons { get; set; }

    /// <summary>
    /// Left null when the query has no userId; InitDefaultsAsync then fills it from the menu
    /// defaults.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Left null when the query has no packageId; filled from the menu defaults the same way. Many
    /// actions below quietly do nothing while it stays null.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// The single form model. It is passed to EditForm and every settings panel, so all of them
    /// read and write this one instance; readonly keeps that reference fixed.
    /// </summary>
    private readonly AddDomainModel _model = new();

    /// <summary>
    /// Null until the domain policy loads, or for good when no user id is known.
    /// </summary>
    private DomainPolicyUi? _domainPolicy;
    private AuthUser? _currentUser;
    /// <summary>
    /// Null when there is no package or loading failed; that hides the email security panel.
    /// </summary>
    private PackageContextUi? _packageContext;
    /// <summary>
    /// True only when the package has the SslOnSiteCreation quota. It decides whether
    /// LetsEncryptPanel shows and whether the AgreeLetsEncrypt check applies.
    /// </summary>
    private bool _enableSslOnSiteCreation;
    /// <summary>
    /// Set only when the CW integration is enabled and the user has a non-blank CW company id.
    /// </summary>
    private bool _connectWiseSettingsVisible;
    /// <summary>
    /// False while loading shows the spinner instead of the form. It is set in a finally block, so
    /// the form appears even after a load error.
    /// </summary>
    private bool _isPagePrepared;
    private bool _isLoading;
    /// <summary>
    /// Captured by the render tree once the form renders. It is used only from DomainNameChanged,
    /// which can fire only from inside the form, so it is set by then.
    /// </summary>
    private EditForm _editFormRef;

    /// <summary>
    /// Drives the Save button's loading state while the add request runs.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        // Each assignment calls StateHasChanged, so the button updates at once inside an awaited
        // handler, before the handler finishes.
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Loading waits until after the first render so the spinner is on screen first. It runs only
    /// once because later renders return early.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;

        await LoadPageAsync();
    }

    /// <summary>
    /// Defaults come first because both loaders read UserId and PackageId. InitDefaultsAsync sits
    /// outside the try, so its exceptions skip the toast and finally block below.
    /// </summary>
    private async Task LoadPageAsync()
    {
        await InitDefaultsAsync();

        try
        {
            // The two loaders run at once. If either throws, awaiting WhenAll surfaces one
            // exception, which becomes a single toast; any fields already set keep their values.
            await Task.WhenAll(
                LoadUserSettingsAsync(),
                LoadPackageSettingsAsync());
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            _isPagePrepared = true;
            // State changes made in OnAfterRenderAsync do not trigger a render by themselves, so a
            // render is requested here to show the form.
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// The current user always loads. Policy and CW data need a user id; with none, CreateWebSite
    /// and AssignInstantAlias keep their model defaults and the CW panel stays hidden.
    /// </summary>
    private async Task LoadUserSettingsAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();

        if (UserId is null)
            return;

        // All three requests start before any await, so they run at once rather than one after
        // another.
        var domainPolicyTask = WebPoliciesController.GetDomainPolicySettings(UserId.Value);
        var connectWiseEnabledTask = ConnectWiseController.IsConnectWiseIntegrationEnabled();
        var connectWiseCompanyIdTask = ConnectWiseController.GetUserConnectWiseCompanyId(UserId.Value);

        await Task.WhenAll(domainPolicyTask, connectWiseEnabledTask, connectWiseCompanyIdTask);

        _domainPolicy = await domainPolicyTask;
        // The policy pre-checks the website and instant-alias options. A missing policy turns both
        // off.
        _model.CreateWebSite = _domainPolicy?.CreateNewWebsite ?? false;
        _model.AssignInstantAlias = _domainPolicy?.CreateInstantAlias ?? false;
        // Both conditions must hold. For example, integration enabled but company id "   " gives
        // false, because whitespace counts as blank.
        _connectWiseSettingsVisible =
            await connectWiseEnabledTask &&
            !string.IsNullOrWhiteSpace(await connectWiseCompanyIdTask);
    }

    /// <summary>
    /// Without a package id, nothing loads: _packageContext stays null and SSL-on-creation stays
    /// false.
    /// </summary>
    private async Task LoadPackageSettingsAsync()
    {
        if (PackageId is null)
            return;

        var packageContextTask = PackageController.GetPackageContext(PackageId.Value);
        // Asks whether the package has the SslOnSiteCreation quota, to decide whether site
        // creation also requests SSL.
        var sslOnSiteCreationTask = PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.SslOnSiteCreation);

        await Task.WhenAll(packageContextTask, sslOnSiteCreationTask);

        _packageContext = await packageContextTask;
        _enableSslOnSiteCreation = await sslOnSiteCreationTask;
    }

    private async Task InitDefaultsAsync()
    {
        // The awaited defaults supply user and package ids for when the query string has none.
        var defaults = await Menu.Defaults.Value;
        // ??= only fills a missing value, so ids from the query string win over the defaults.
        UserId ??= defaults.UserId;
        PackageId ??= defaults.PackageId;
    }

    /// <summary>
    /// Called from the type cards. The name is cleared only when the type actually changes, so
    /// clicking the current type again keeps what was typed.
    /// </summary>
    private void SetDomainType(DomainType domainType)
    {
        if (_model.DomainType != domainType)
            _model.DomainName = null;

        _model.DomainType = domainType;
    }

    /// <summary>
    /// Clearing DomainType makes BuildFormContent show the type cards again and hide the Save
    /// button. The name is cleared too, so it cannot carry over to the next choice.
    /// </summary>
    private void ResetDomainType()
    {
        _model.DomainType = null;
        _model.DomainName = null;
    }

    private void NavigateToDomainsPage()
    {
        NavigationManager.NavigateTo(GetDomainsPageUrl());
    }

    /// <summary>
    /// Passes the current user and package ids along, so the domains list opens in the same
    /// context.
    /// </summary>
    private string GetDomainsPageUrl()
    {
        return UrlInfo.BuildUrl(Control.SpaceDomains_Index, UserId, PackageId);
    }

    /// <summary>
    /// Passed to DomainInput as a callback, so the input decides when to call it. With no package
    /// it returns an empty list without any request.
    /// </summary>
    private async Task<DomainUi[]> FetchMyDomainsAsync()
    {
        if (PackageId is null) return [];

        try
        {
            // The two requests run one after the other. Own domains come first, then reseller
            // domains, and duplicates are kept.
            var myDomains = await DomainController.GetMyDomains(PackageId.Value);
            var resellerDomains = await DomainController.GetResellerDomains(PackageId.Value);

            return myDomains.Concat(resellerDomains).ToArray();
        }
        catch (Exception e)
        {
            // A failure shows a toast and returns an empty list, so the input keeps working
            // without suggestions.
            await ErrorHelper.ToastError(JS, e);
            return [];
        }
    }

    /// <summary>
    /// Runs only after data-annotation validation passes, since OnValidSubmit invokes
    /// RunAddDomainActionAsync. It covers rules that depend on several fields or on loaded
    /// settings.
    /// </summary>
    private async Task<bool> ValidateDataAsync()
    {
        // Agreement is required only when the package has the SSL quota and a website is being
        // created. Without the quota, an unchecked AgreeLetsEncrypt passes.
        if (_enableSslOnSiteCreation && _model is { CreateWebSite: true, AgreeLetsEncrypt: false })
        {
            await JsHelper.ToastError(JS, Loc["LetsEncryptRequiredError"]);
            return false;
        }

        // For example, "bücher.example" with AssignToMailDomain set is rejected, while
        // "books.example" passes.
        if (IsIdnDomain(_model.DomainName) && _model.AssignToMailDomain)
        {
            await JsHelper.ToastError(JS, Loc["IdnDomainError"]);
            return false;
        }

        return true;
    }

    private async Task RunAddDomainActionAsync()
    {
        if (!await ValidateDataAsync())
            return;

        // Only DomainType.Domain gets the domain message; every other value gets the subdomain
        // message.
        await JsHelper.ToastInfo(JS, _model.DomainType == DomainType.Domain ? Loc["CreatingDomainInfo"] : Loc["CreatingSubDomainInfo"]);
        await AddDomainAsync();
    }

    /// <summary>
    /// Exceptions are not caught here, but finally always clears the loading state. Navigation
    /// happens only after the request succeeds.
    /// </summary>
    private async Task AddDomainAsync()
    {
        // Without a package id this returns without sending, even though the "creating" toast has
        // already been shown.
        if (PackageId is null) return;

        try
        {
            IsLoading = true;

            var provisioningOptions = GetDomainProvisioningOptions();
            await DomainController.AddDomainWithBackgroundProvisioning(PackageId.Value, provisioningOptions);

            // EnableDns is read from the DTO that was sent, so the nameserver notice matches what
            // was requested.
            if (provisioningOptions.EnableDns)
                await JsHelper.ToastInfo(JS, Loc["DnsProviderNameserverNotice"]);

            NavigationManager.NavigateTo(GetDomainsPageUrl());
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Copies _model into the request DTO and turns nulls into fixed values: a null name becomes
    /// "", a null type becomes the enum default, and a null mail domain id becomes 0.
    /// </summary>
    private AddDomainWithProvisioningModelUi GetDomainProvisioningOptions()
    {
        var modelUi = new AddDomainWithProvisioningModelUi
        {
            DomainName = _model.DomainName ?? string.Empty,
            DomainType = _model.DomainType.GetValueOrDefault(),
            EnableSslForWebSite = _enableSslOnSiteCreation,
            IsDisableExpirationNotifications = _model.IsDisableExpirationNotifications,
            AllowHypervHostnames = _model.AllowHypervHostnames,
            AllowHypervForAllCustomers = _model.AllowHypervForAllCustomers,
            AllowSubDomains = _model.AllowSubDomains,
            AllowInstanceAliasHostnames = _model.AllowInstanceAliasHostnames,
            SelectedMailDomainId = _model.SelectedMailDomainId ?? 0,
            EnableDns = _model.EnableDns,
            EnableEmailSecurity = _model.EnableEmailSecurity,
            ExcludeDomainFromDmarcAutoCorrection = _model.ExcludeDomainFromDmarcAutoCorrection,
            CwDisableTicketCreationDkimDnsMissing = _model.CwDisableTicketCreationDkimDnsMissing,
            CwDisableTicketCreationSpfDnsMissing = _model.CwDisableTicketCreationSpfDnsMissing,
            CwDisableTicketCreationDmarcDnsMissing = _model.CwDisableTicketCreationDmarcDnsMissing,
            CwDisableTicketCreationDkimSignatureNotConfigured = _model.CwDisableTicketCreationDkimSignatureNotConfigured,
            CwDisableTicketCreationDmarcRecordIsNonCompliant = _model.CwDisableTicketCreationDmarcRecordIsNonCompliant
        };

        // Email security fields are copied only when the feature is on, and only if each is set.
        // Empty strings and a null route id leave the DTO's own defaults in place.
        if (_model.EnableEmailSecurity)
        {
            if (_model.EmailSecurityRouteId.HasValue)
                modelUi.EmailSecurityRouteId = _model.EmailSecurityRouteId.Value;

            if (!string.IsNullOrEmpty(_model.EmailSecurityEmail))
                modelUi.EmailSecurityEmail = _model.EmailSecurityEmail;

            if (!string.IsNullOrEmpty(_model.EmailSecurityAdminContact))
                modelUi.EmailSecurityAdminContact = _model.EmailSecurityAdminContact;

            if (!string.IsNullOrEmpty(_model.EmailSecurityPassword))
                modelUi.EmailSecurityPassword = _model.EmailSecurityPassword;
        }

        // The alias is sent only with an id. AssignInstantAlias true but SelectedInstantAliasId
        // null sends no alias at all.
        if (_model is { AssignInstantAlias: true, SelectedInstantAliasId: not null })
        {
            modelUi.AssignInstantAlias = _model.AssignInstantAlias;
            modelUi.SelectedInstantAliasId = _model.SelectedInstantAliasId;
        }

        // Creating a site takes priority. If both CreateWebSite and AssignToWebSite are true, only
        // the creation is sent and SelectedWebSiteId is ignored.
        if (_model.CreateWebSite)
        {
            modelUi.CreateWebSite = _model.CreateWebSite;
            modelUi.WebSiteHostName = _model.WebSiteHostName?.ToLower() ?? string.Empty;
        }
        else if (_model.AssignToWebSite)
        {
            modelUi.AssignToWebSite = true;
            // When assigning to an existing site, the host name is sent empty, and a missing site
            // id is sent as 0.
            modelUi.WebSiteHostName = string.Empty;
            modelUi.SelectedWebSiteId = _model.SelectedWebSiteId ?? 0;
        }

        return modelUi;
    }

    /// <summary>
    /// A name counts as an IDN when its ASCII (punycode) form differs from the input. For example,
    /// "bücher.example" maps to "xn--bcher-kva.example". Names that are pure ASCII compare equal,
    /// whatever their case, and names that IdnMapping rejects are treated as not IDN.
    /// </summary>
    private static bool IsIdnDomain(string domainName)
    {
        // Null or empty names return false right away, before IdnMapping is created.
        if (string.IsNullOrEmpty(domainName)) return false;

        try
        {
            var idnMapping = new IdnMapping();
            return !string.Equals(idnMapping.GetAscii(domainName), domainName, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// DomainInput calls this on each value change. Validating straight after the write makes the
    /// name's validation message update at once instead of waiting for submit.
    /// </summary>
    private async Task DomainNameChanged(string domainName)
    {
        _model.DomainName = domainName;
        await _editFormRef.Validate();
    }

    /// <summary>
    /// Passed to MainSettingsPanel as OnModelUpdated. When the panel changes the shared model, this
    /// page renders again and re-checks visibility rules such as the LetsEncryptPanel condition.
    /// </summary>
    private void RefreshPage()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Sequence numbers in each builder method are fixed literals that Blazor uses to match frames
    /// between renders. They must not be computed and must stay unique within their own fragment.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "domain-add-page");
        builder.OpenComponent<PageContainerExt>(2);
        // Control and AccessControl are different values: the page uses the add control for its
        // own identity and the domains index control for the access check.
        builder.AddComponentParameter(3, "Control", Control.SpaceDomains_Add);
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceDomains_Index);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(6, "CustomIconClass", "brilalin-world");
        builder.AddComponentParameter(7, "GetTitle", new Func<string, string>(_ => Loc["PageTitle"]));
        builder.AddComponentParameter(8, "ContainerClass", "");
        builder.AddComponentParameter(9, "BodyClass", "panel-content");
        // The page body is a separate fragment, so its sequence numbers do not clash with the ones
        // here.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows the spinner until LoadPageAsync finishes, then the form.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (!_isPagePrepared)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "da-loading");
            // role "status" with polite aria-live lets screen readers announce the loading
            // indicator without interrupting the user.
            builder.AddAttribute(22, "role", "status");
            builder.AddAttribute(23, "aria-live", "polite");
            builder.OpenComponent<Spinner>(24);
            builder.AddComponentParameter(25, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<EditForm>(26);
        builder.AddComponentParameter(27, "Model", _model);
        builder.AddComponentParameter(28, "ValidationType", FormValidationType.DataAnnotations);
        // EditForm calls this only when data annotations pass; RunAddDomainActionAsync then adds
        // its own checks.
        builder.AddComponentParameter(29, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, RunAddDomainActionAsync));
        // The EditContext argument is ignored; the form content reads _model directly.
        builder.AddAttribute(30, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.AddComponentReferenceCapture(31, value => _editFormRef = (EditForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Before a type is picked, the form shows only the two cards. Save stays hidden, while Cancel
    /// is always shown.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        if (_model.DomainType is null)
            BuildDomainTypeChoice(builder);
        else
            BuildDomainSettings(builder);

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "da-actions");
        builder.OpenComponent<SubmitButtonsPanel>(42);
        builder.AddComponentParameter(43, "ShowSaveButton", _model.DomainType.HasValue);
        builder.AddComponentParameter(44, "IsSaveLoading", IsLoading);
        // Save requires Create access, while the page itself requires only Read (see
        // BuildRenderTree).
        builder.AddComponentParameter(45, "SaveAccess", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(46, "SaveButtonText", Loc["AddButton"].Value);
        builder.AddComponentParameter(47, "SaveButtonIconClass", Icons.Class(IconUi.Add, IconSize.Medium));
        builder.AddComponentParameter(48, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(49, "CancelAndExitButtonText", Loc["CancelButton"].Value);
        builder.AddComponentParameter(50, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Secondary);
        builder.AddComponentParameter(51, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToDomainsPage));
        builder.AddComponentParameter(52, "ClearContainerStyle", true);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildDomainTypeChoice(RenderTreeBuilder builder)
    {
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "da-basics");

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "da-section-heading");
        builder.AddContent(64, Loc["ChooseDomainType"].Value);
        builder.CloseElement();

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "da-type-cards");
        // Each card gets its own region sequence, 67 or 68, so the card builder can reuse its
        // inner numbers.
        BuildDomainTypeCard(builder, 67, DomainType.Domain, "brilalin-world", "TopLevelButton", "TopLevelChoiceDesc");
        BuildDomainTypeCard(builder, 68, DomainType.Subdomain, "brilalin-www", "SubDomainButton", "SubDomainChoiceDesc");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion starts a fresh sequence space, so the numbers 0–15 inside can repeat for every
    /// card without clashing. Each lambda captures its own domainType, so each card sets its own
    /// type.
    /// </summary>
    private void BuildDomainTypeCard(RenderTreeBuilder builder, int sequence, DomainType domainType, string iconClass, string titleKey, string descriptionKey)
    {
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "da-type-card");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetDomainType(domainType)));

        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "da-type-card-icon");
        builder.OpenElement(6, "i");
        builder.AddAttribute(7, "class", iconClass);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "da-type-card-body");

        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "da-type-card-title");
        builder.AddContent(12, Loc[titleKey].Value);
        builder.CloseElement();

        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "da-type-card-text");
        builder.AddContent(15, Loc[descriptionKey].Value);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseRegion();
    }

    /// <summary>
    /// Shown once a type is chosen: the heading with a change-type button, the name input, the
    /// standard panels, and panels that depend on loaded settings.
    /// </summary>
    private void BuildDomainSettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "da-basics");

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "da-section-heading-row");

        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "da-section-heading");
        builder.AddContent(86, Loc["GeneralSection"].Value);
        builder.CloseElement();

        builder.OpenComponent<Button>(87);
        builder.AddComponentParameter(88, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(89, "Class", "da-change-type-btn");
        builder.AddComponentParameter(90, "IconClass", "brilalin-arrow da-arrow-left");
        builder.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create(this, ResetDomainType));
        // The button label is its own fragment, so its numbering starts again at 0.
        builder.AddAttribute(92, "ChildContent", (RenderFragment)(content => content.AddContent(0, Loc["ChangeDomainTypeBtn"].Value)));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "da-basics-grid");
        builder.OpenComponent<EditorWithLabelFor<string>>(95);
        // The expression ties the label and validation messages to _model.DomainName.
        builder.AddComponentParameter(96, "For", (Expression<Func<string>>)(() => _model.DomainName));
        builder.AddAttribute(97, "ChildContent", (RenderFragment)BuildDomainInput);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenComponent<MainSettingsPanel>(100);
        builder.AddComponentParameter(101, "Model", _model);
        builder.AddComponentParameter(102, "User", _currentUser);
        builder.AddComponentParameter(103, "PackageContext", _packageContext);
        builder.AddComponentParameter(104, "PackageId", PackageId);
        builder.AddComponentParameter(105, "OnModelUpdated", EventCallback.Factory.Create(this, RefreshPage));
        // Keying by type makes Blazor rebuild the panel when the type changes, dropping its
        // internal state. For example, "main-Domain" becomes "main-Subdomain".
        builder.SetKey("main-" + _model.DomainType);
        builder.CloseComponent();

        builder.OpenComponent<AdditionalSettingsPanel>(106);
        builder.AddComponentParameter(107, "Model", _model);
        builder.AddComponentParameter(108, "User", _currentUser);
        builder.AddComponentParameter(109, "PackageContext", _packageContext);
        builder.AddComponentParameter(110, "PackageId", PackageId);
        // Same keying as the main panel, so it also resets when the type changes.
        builder.SetKey("additional-" + _model.DomainType);
        builder.CloseComponent();

        // Shown only when the package context lists the EmailSecurity resource group; a null
        // context hides it.
        if (_packageContext != null && _packageContext.Groups.Contains(ResourceGroupsUi.EmailSecurity))
        {
            builder.OpenComponent<EmailSecuritySettingsPanel>(111);
            builder.AddComponentParameter(112, "Model", _model);
            builder.AddComponentParameter(113, "User", _currentUser);
            builder.AddComponentParameter(114, "PackageId", PackageId);
            builder.CloseComponent();
        }

        // Uses the flag computed in LoadUserSettingsAsync; with no user id it stays hidden.
        if (_connectWiseSettingsVisible)
        {
            builder.OpenComponent<CollapsedPanel>(115);
            builder.AddComponentParameter(116, "ThinLayout", false);
            builder.AddComponentParameter(117, "BodyClass", "da-section-body");
            builder.AddAttribute(118, "Header", (RenderFragment)(header => header.AddContent(0, Loc["ConnectWiseSettingsSection"].Value)));
            builder.AddAttribute(119, "Body", (RenderFragment)BuildConnectWiseSettings);
            builder.CloseComponent();
        }

        // Matches the first rule in ValidateDataAsync: the agreement panel shows exactly when the
        // agreement is enforced.
        if (_model.CreateWebSite && _enableSslOnSiteCreation)
        {
            builder.OpenComponent<LetsEncryptPanel>(120);
            builder.AddComponentParameter(121, "Model", _model);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Value and ValueChanged together act as two-way binding. Every change goes through
    /// DomainNameChanged, which also re-validates the form.
    /// </summary>
    private void BuildDomainInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DomainInput>(0);
        builder.AddComponentParameter(1, "Value", _model.DomainName);
        builder.AddComponentParameter(2, "DomainType", _model.DomainType.GetValueOrDefault());
        builder.AddComponentParameter(3, "GetDomains", new Func<Task<DomainUi[]>>(FetchMyDomainsAsync));
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, DomainNameChanged));
        builder.CloseComponent();
    }

    /// <summary>
    /// Five opt-out flags for CW ticket creation; each BuildCheckBox call has its own region
    /// number, 2 to 6.
    /// </summary>
    private void BuildConnectWiseSettings(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "da-checkbox-group");

        BuildCheckBox(builder, 2, () => _model.CwDisableTicketCreationDkimDnsMissing,
            _model.CwDisableTicketCreationDkimDnsMissing, value => _model.CwDisableTicketCreationDkimDnsMissing = value);
        BuildCheckBox(builder, 3, () => _model.CwDisableTicketCreationSpfDnsMissing,
            _model.CwDisableTicketCreationSpfDnsMissing, value => _model.CwDisableTicketCreationSpfDnsMissing = value);
        BuildCheckBox(builder, 4, () => _model.CwDisableTicketCreationDmarcDnsMissing,
            _model.CwDisableTicketCreationDmarcDnsMissing, value => _model.CwDisableTicketCreationDmarcDnsMissing = value);
        BuildCheckBox(builder, 5, () => _model.CwDisableTicketCreationDkimSignatureNotConfigured,
            _model.CwDisableTicketCreationDkimSignatureNotConfigured, value => _model.CwDisableTicketCreationDkimSignatureNotConfigured = value);
        BuildCheckBox(builder, 6, () => _model.CwDisableTicketCreationDmarcRecordIsNonCompliant,
            _model.CwDisableTicketCreationDmarcRecordIsNonCompliant, value => _model.CwDisableTicketCreationDmarcRecordIsNonCompliant = value);

        builder.CloseElement();
    }

    /// <summary>
    /// The expression is for label and validation metadata, the value is the current state, and the
    /// setter writes the change back to _model.
    /// </summary>
    private void BuildCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Value", value);
        // Creating the callback with this as receiver makes the page render again after the setter
        // runs, so the checkbox shows the new value.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
