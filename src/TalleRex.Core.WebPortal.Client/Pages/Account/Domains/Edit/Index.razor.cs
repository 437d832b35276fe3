/*
 * Loads one domain for editing and saves or deletes it, deciding which settings panels the page
 * shows from the package, the domain and the current user. After the first render, LoadPageAsync
 * runs a fixed sequence. It fills missing query parameters from menu defaults, then fetches the
 * package context, current user, domain and its O365 record, and finally computes the visibility
 * flags. The order matters because later steps read fields set by earlier ones: _dnsQuotaEnabled
 * feeds both the O365 and DNS checks, and every check needs _domain. Saving first decides whether
 * email security was switched on or off, then updates the domain, then calls the matching enable
 * or disable endpoint.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/domains/edit")]
public partial class Index
{
    private MessageBoxMessage[] _defaultMessages;
    /// <summary>
    /// The domain being edited, or null until FetchDomainAsync finds it; save, delete and most
    /// visibility checks return early while it is null.
    /// </summary>
    private DomainUi _domain;
    private O365DomainUi _o365Domain;
    private PackageContextUi _packageContext;
    private AuthUser _currentUser;
    private bool _isLoading;
    /// <summary>
    /// Each save or delete flow sets its own flag for its duration; IsButtonsDisabled combines the
    /// three.
    /// </summary>
    private bool _isSaveButtonLoading;
    private bool _isSaveAndExitButtonLoading;
    private bool _isDeleteButtonLoading;

    // Panel visibility flags
    private bool _dnsQuotaEnabled;
    /// <summary>
    /// Set by CheckDnsPanelVisibilityAsync from the registrar check for the package.
    /// </summary>
    private bool _registrarEnabled;
    private bool _webSitePanelVisible;
    private bool _mailPanelVisible;
    private bool _dnsPanelVisible;
    private bool _o365DnsPanelVisible;
    private bool _instantAliasPanelVisible;
    private bool _resellerPanelVisible;
    private bool _emailSecurityPanelVisible;
    private bool _autoRenewalPanelVisible;
    private bool _connectWiseSettingsVisible;

    // Email security enabled state captured at page load (used to detect changes on save)
    private bool _emailSecurityEnabledOnLoad;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    [Inject]
    private IDomainController DomainController { get; set; }

    [Inject]
    private IDomainRegistrarController DomainRegistrarController { get; set; }

    [Inject]
    private IPackageController PackageController { get; set; }

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? DomainId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgId { get; set; }

    /// <summary>
    /// The setter re-renders only when the value actually changes.
    /// </summary>
    private bool O365DnsPanelVisible
    {
        get => _o365DnsPanelVisible;
        set
        {
            if (_o365DnsPanelVisible == value) return;
            _o365DnsPanelVisible = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// True while any save, save-and-exit or delete call is in progress.
    /// </summary>
    private bool IsButtonsDisabled => _isSaveButtonLoading || _isSaveAndExitButtonLoading || _isDeleteButtonLoading;

    /// <summary>
    /// Like O365DnsPanelVisible, the setter re-renders only on a real change, so the loading state
    /// shows before the awaited fetches begin.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Loading runs once, after the first render, so the page appears before the remote calls
    /// start; later renders never reload.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;
        await LoadPageAsync();
    }

    private async Task LoadPageAsync()
    {
        // Without an id nothing is fetched, IsLoading stays false and _domain stays null.
        if (!DomainId.HasValue) return;
        IsLoading = true;

        await InitDefaultsAsync();
        await FetchPackageContextAsync();
        await FetchCurrentUserAsync();
        await FetchDomainAsync();
        await FetchO365DomainAsync();
        await CheckInstantAliasPanelVisibilityAsync();
        await CheckDnsPanelVisibilityAsync();
        CheckResellerPanelVisibility();
        CheckMailPanelVisibility();
        await CheckConnectWisePanelVisibility();

        IsLoading = false;
        // Most flags are written to plain fields without a re-render, so one render is requested
        // once they are all set.
        await InvokeAsync(StateHasChanged);
    }

    private async Task InitDefaultsAsync()
    {
        var defaults = await Menu.Defaults.Value;

        // Values from the query string win; menu defaults only fill those that are missing.
        UserId ??= defaults.UserId;
        PackageId ??= defaults.PackageId;
        OrgId ??= defaults.OrgId;
    }

    private void InitDefaultMessages()
    {
        _defaultMessages = [
            new MessageBoxMessage
            {
                Message = Loc["DomainNotFound"],
                Type = MessageBoxType.Error,
                Exception = new InvalidOperationException("Invalid operation")
            }
        ];
    }

    private void NavigateToDomainsPage()
    {
        // Returns to the domain list with the same user, package and organization context.
        var url = UrlInfo.BuildUrl(Control.SpaceDomains_Index,
            userId: UserId,
            packageId: PackageId,
            orgItemId: OrgId);
        NavigationManager.NavigateTo(url);
    }

    private async Task SaveDomainAndExitAsync()
    {
        if (_domain is null) return;
        try
        {
            _isSaveAndExitButtonLoading = true;
            // When the update fails the page stays open; the finally block still clears the
            // loading flag on that early return.
            if (!await UpdateDomainAsync()) return;
            NavigateToDomainsPage();
        }
        finally
        {
            _isSaveAndExitButtonLoading = false;
        }
    }

    private async Task SaveDomainAsync()
    {
        if (_domain is null) return;
        try
        {
            _isSaveButtonLoading = true;
            await UpdateDomainAsync();
        }
        finally
        {
            _isSaveButtonLoading = false;
        }
    }

    /// <summary>
    /// Returns true only when the domain update, any email security call and the success toast all
    /// complete.
    /// </summary>
    private async Task<bool> UpdateDomainAsync()
    {
        if (_domain is null) return false;

        // Resolve any email security state change before saving.
        // During checkbox confirmation the checkbox has already been toggled (EditForm two-way binding),
        // so _domain.IsEnabledEmailSecurity reflects the new desired state, not the DB state.
        var emailSecurityChange = await ResolveEmailSecurityChangeAsync();
        // Null means the user cancelled or a required route is missing, so nothing is sent to the
        // server.
        if (emailSecurityChange is null) return false;

        try
        {
            await DomainController.UpdateDomain(_domain);
            // The email security call runs only after UpdateDomain returns; an exception from
            // either call is shown as a toast and yields false.
            await ApplyEmailSecurityChangeAsync(emailSecurityChange.Value);
            // Moves the baseline to the saved state, so a second save without touching the
            // checkbox resolves to None.
            _emailSecurityEnabledOnLoad = _domain.IsEnabledEmailSecurity;
            await JsHelper.ToastSuccess(JS, Loc["UpdateDomainSuccess"]);
            return true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            return false;
        }
    }

    /// <summary>
    /// Returns the email security action to take, or null to cancel.
    /// </summary>
    private async Task<EmailSecurityChange?> ResolveEmailSecurityChangeAsync()
    {
        if (_domain is null) return EmailSecurityChange.None;
        // If the panel is hidden, or the checkbox still matches its value on load, no email
        // security call is made. For example, if it was loaded as true and is still true, the
        // result is None.
        if (!_emailSecurityPanelVisible || _domain.IsEnabledEmailSecurity == _emailSecurityEnabledOnLoad)
            return EmailSecurityChange.None;

        if (_domain.IsEnabledEmailSecurity)
        {
            // Enabling needs a route; a null or 0 id stops the whole save with an error toast.
            if (_domain.EmailSecurityRouteId is null or 0)
            {
                await JsHelper.ToastError(JS, Loc["EmailSecurityRouteRequired"]);
                return null;
            }

            return EmailSecurityChange.Enable;
        }

        // Only a change to disabled asks for confirmation; enabling proceeds without a prompt.
        if (!await JsHelper.ConfirmYesNo(JS, Loc["DisableEmailSecurityConfirm"]))
        {
            // Revert the checkbox so EditForm doesn't save the unintended IsEnabledEmailSecurity = false
            _domain.IsEnabledEmailSecurity = true;
            return null;
        }

        return EmailSecurityChange.Disable;
    }

    private async Task ApplyEmailSecurityChangeAsync(EmailSecurityChange change)
    {
        if (_domain is null) return;

        // None makes no call.
        switch (change)
        {
            case EmailSecurityChange.Enable:
                // The route id is non-null here because ResolveEmailSecurityChangeAsync returns
                // Enable only after rejecting null and 0. A missing email is sent as an empty
                // string.
                await DomainController.EnableEmailSecurity(_domain.Id,
                    _domain.EmailSecurityRouteId!.Value,
                    _domain.EmailSecurityEmail ?? string.Empty);
                break;
            case EmailSecurityChange.Disable:
                await DomainController.DisableEmailSecurity(_domain.Id);
                break;
        }
    }

    private string GetDomainTypeName()
    {
        if (_domain is null) return string.Empty;
        // The pointer check comes first, so a domain that is both a pointer and a subdomain is
        // shown as an alias.
        if (_domain.IsDomainPointer) return Loc["DomainAlias"];
        return _domain.IsSubDomain ? Loc["SubDomain"] : Loc["TopLevelDomain"];
    }

    private async Task DeleteDomainAsync()
    {
        if (_domain is null) return;

        var confirmed = await JsHelper.Confirm(JS,
            Loc["DeleteDomainConfirm"],
            Icons.Class(IconUi.exclamation_triangle), false);

        if (!confirmed) return;
        try
        {
            _isDeleteButtonLoading = true;
            await DomainController.DeleteDomain(_domain.Id);
            await JsHelper.ToastSuccess(JS, Loc["DeleteDomainSuccess"]);
            // Navigation happens only after a successful delete; on an exception the page stays
            // open and shows the error.
            NavigateToDomainsPage();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDeleteButtonLoading = false;
        }
    }

    private async Task FetchPackageContextAsync()
    {
        if (!PackageId.HasValue) return;
        var context = await PackageController.GetPackageContext(PackageId.Value);
        _packageContext = context;

        // Membership of resource groups in the package sets these flags. _dnsQuotaEnabled must be
        // set before FetchO365DomainAsync and CheckDnsPanelVisibilityAsync read it.
        _dnsQuotaEnabled = context.Groups.Contains(ResourceGroupsUi.DNS);
        _webSitePanelVisible = context.Groups.Contains(ResourceGroupsUi.Web);
        _emailSecurityPanelVisible = context.Groups.Contains(ResourceGroupsUi.OASIS);
        _autoRenewalPanelVisible = await PackageQuotasController.PackageHasQuota(
            PackageId.Value, QuotaUi.Domain_AutomaticDomainRenewal);
    }

    private async Task FetchDomainAsync()
    {
        if (!DomainId.HasValue) return;
        var domain = await DomainController.GetDomain(DomainId.Value);
        _domain = domain;

        if (_domain is not null)
        {
            // Registration status comes from a separate call and overwrites the fetched value;
            // CheckDnsPanelVisibilityAsync reads it.
            _domain.IsRegistered = await DomainController.IsDomainRegistered(DomainId.Value);
            // Records the email security state on load; ResolveEmailSecurityChangeAsync compares
            // against it to detect a toggle.
            _emailSecurityEnabledOnLoad = _domain.IsEnabledEmailSecurity;
        }
    }

    private async Task FetchO365DomainAsync()
    {
        if (_domain is null) return;
        var o365 = await DomainController.GetO365Domain(_domain.Name);
        _o365Domain = o365;
        // All three must hold: the O365 record is verified, the package has the DNS group, and the
        // domain has a zone (ZoneItemId not 0). A verified domain with ZoneItemId 0 keeps the
        // panel hidden.
        if (_o365Domain is { MosIsVerified: true } && _dnsQuotaEnabled && _domain.ZoneItemId != 0)
        {
            O365DnsPanelVisible = true;
        }
    }

    private async Task FetchCurrentUserAsync()
    {
        _currentUser = await AuthStateProvider.GetCurrentUser();
    }

    private void CheckMailPanelVisibility()
    {
        // When either is missing, _mailPanelVisible keeps its previous value (false on first
        // load).
        if (_packageContext is null || _domain is null) return;

        var hasMailGroup = _packageContext.Groups.Contains(ResourceGroupsUi.Mail);
        // The comparison ignores case, so a mail domain of "Example.com" matches a domain named
        // "example.com".
        var mailDomainNameSame = string.Equals(_domain.MailDomainName, _domain.Name, StringComparison.InvariantCultureIgnoreCase);
        _mailPanelVisible = hasMailGroup && mailDomainNameSame && _domain.MailDomainId > 0;
    }

    private async Task CheckDnsPanelVisibilityAsync()
    {
        if (!PackageId.HasValue || _domain is null) return;

        var registrarEnabled = await DomainRegistrarController.DomainRegistrarEnabled(PackageId.Value);
        _registrarEnabled = registrarEnabled;
        // Any one of the registrar, the DNS group or a registered domain is enough to show the DNS
        // panel.
        _dnsPanelVisible = registrarEnabled || _dnsQuotaEnabled || _domain.IsRegistered;
    }

    private async Task CheckInstantAliasPanelVisibilityAsync()
    {
        if (_domain is null || !PackageId.HasValue)
        {
            _instantAliasPanelVisible = false;
            return;
        }

        var instantAliases = await DomainController.GetDomainsForInstantAlias(PackageId!.Value);
        // The current domain is excluded from the candidates. If the list holds only this domain,
        // anyAlias is false and the panel depends on InstantAliasId alone.
        var anyAlias = instantAliases
            .Where(i => i.Id != _domain.Id)
            .ToArray().Length > 0;

        var instantAliasIdHasValue = _domain.InstantAliasId.HasValue;

        // Never shown for domain pointers or for domains that are themselves instant aliases.
        _instantAliasPanelVisible = (anyAlias || instantAliasIdHasValue)
                                    && !_domain.IsDomainPointer
                                    && !_domain.IsInstantAlias;
    }

    private void CheckResellerPanelVisibility()
    {
        // Shown only to users whose role is not NonResellers, and only for top-level domains that
        // are neither pointers nor instant aliases.
        _resellerPanelVisible = _domain is not null
                                && _currentUser is not null
                                && _currentUser.Role != UserRoleUi.NonResellers
                                && !_domain.IsDomainPointer
                                && !_domain.IsSubDomain
                                && !_domain.IsInstantAlias;
    }

    private async Task CheckConnectWisePanelVisibility()
    {
        // Without a user id the flag keeps its previous value, which is false on first load.
        if (!UserId.HasValue) return;
        var integrationEnabled = await ConnectWiseController.IsConnectWiseIntegrationEnabled();
        var cwCompanyId = await ConnectWiseController.GetUserConnectWiseCompanyId(UserId.Value);
        // Both checks must pass: the integration is enabled and the user has a non-blank company
        // id.
        _connectWiseSettingsVisible = integrationEnabled && !string.IsNullOrWhiteSpace(cwCompanyId);
    }

    /// <summary>
    /// Result of ResolveEmailSecurityChangeAsync; ApplyEmailSecurityChangeAsync makes a server call
    /// only for Enable and Disable.
    /// </summary>
    private enum EmailSecurityChange { None, Enable, Disable }
}
