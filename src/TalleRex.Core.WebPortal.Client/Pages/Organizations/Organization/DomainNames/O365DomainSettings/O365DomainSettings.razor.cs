/*
 * Blazor page where a user chooses how an organization's domain is registered with O365
 * (MosDomainType), then adds, verifies or removes it. LoadPageAsync runs on startup and again
 * after each save. It fetches the domain, computes quota and permission flags, and checks the O365
 * mapping; the last two steps can disable the Verify/Apply buttons. For an authoritative,
 * unverified domain it first tries auto-verification and then binds the DNS verification records.
 * If those records are not ready, a 25-second timer polls again, and Dispose tears the timer down.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.O365DomainSettings;

[Authorize]
[Route("/organizations/organization/domains/o365-domain-settings")]
[Layout(typeof(MainLayout))]
public partial class O365DomainSettings : IDisposable
{
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IconsService IconsService { get; set; }
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }
    [Inject] private IOrganizationDomainController OrganizationDomainController { get; set; }
    [Inject] private IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }
    [Inject] private IDomainController DomainController { get; set; }
    
    /// <summary>
    /// Query-string values that identify the package, organization item and domain; every
    /// controller call on this page is keyed by them.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DomainId { get; set; }
    
    /// <summary>
    /// Stays null until GetDomain succeeds, so the methods that read it guard with null checks or
    /// `?.`.
    /// </summary>
    OrganizationDomainNameUi _domain;
    O365DomainVerificationDnsUi[] _dnsVerifications;
    O365DomainDependencyInfoUi[] _o365Dependencies;
    /// <summary>
    /// Current dropdown choice. SaveO365Settings and the button helpers compare it against the
    /// stored _domain.MosDomainType to decide which action applies.
    /// </summary>
    MosDomainTypesUi? _selectedMosDomainTypes;

    bool _isMosEnabled;
    bool _isQuotaExhausted;
    bool _o365VerificationVisible;
    bool _o365VerificationNotLoadedVisible;
    bool _isSaveButtonLoading;
    bool _isExchange2007MailboxesEnabled;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The timer is created by its field initializer, so this check only fails after
            // Dispose. The handler is attached once here, and each Start later leads to one
            // OnTimerCallback.
            if (_timerObj != null)
            {
                _timerObj.Elapsed += async (_, _) => { await OnTimerCallback(); };
            }

            await LoadPageAsync();
        } 
        catch (Exception e) 
        {
            await ErrorHelper.ToastError(JS, e);
        }

        await base.OnInitializedAsync();
    }

    private DropdownSelectorItem<MosDomainTypesUi?>[] _domainTypeItems;

    /// <summary>
    /// Order matters: CheckPermissions reads _domain.MosDomainType for the quota rule, so GetDomain
    /// must run first. CheckO365Subscription runs last and can disable both buttons on top of the
    /// earlier checks.
    /// </summary>
    private async Task LoadPageAsync()
    {
        await GetDomain();
        await CheckPermissions();
        await CheckO365Subscription();
    }

    private async Task GetDomain()
    {
        try
        {
            _domain = await OrganizationDomainController.GetOrganizationDomainWithComparing(OrgItemId, DomainId);

            // Only an authoritative domain that O365 has not yet verified gets an auto-verify
            // attempt and verification records.
            if (!_domain.MosIsVerified && _domain.MosDomainType == MosDomainTypesUi.Authoritative)
            {
                if (await TryAutoVerifyO365Domain())
                {
                    // Refetched after a successful auto-verify so MosIsVerified reflects the new
                    // state.
                    _domain = await OrganizationDomainController.GetOrganizationDomain(OrgItemId, DomainId);
                    await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "VerifyDomainSuccess"));
                }
                
                await BindDomainVerificationSettings();
            }

            _selectedMosDomainTypes = _domain.MosDomainType;
            
            // Dependencies are loaded only for a domain already registered with O365.
            // IsSaveButtonDisabled uses them to block removal.
            if (_domain.MosDomainType != MosDomainTypesUi.NotSet)
            {
                _o365Dependencies = await OrganizationDomainController.GetO365DomainDependencies(OrgItemId, DomainId);
            }
            else
            {
                _o365Dependencies = null;
            }
        } 
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task CheckPermissions()
    {
        _isMosEnabled = await OrganizationDomainController.IsMosEnabled(PackageId);
        _isExchange2007MailboxesEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.QUOTA_EXCHANGE2007_ENABLED);
        var info = await OrganizationSharedController.GetCachedOrganizationStatistics(OrgItemId);
        // The quota blocks only a domain not yet registered with O365. Example:
        // AllocatedO365Domains 5 and O365Domains 5 gives 0 <= 0, so a NotSet domain is blocked,
        // while an Authoritative one is not. An allocation of -1 skips the check.
        _isQuotaExhausted = _isMosEnabled 
                            && info.AllocatedO365Domains != -1 
                            && info.AllocatedO365Domains - info.O365Domains <= 0
                            && _domain?.MosDomainType == MosDomainTypesUi.NotSet;

        if (_isQuotaExhausted)
        {
            _isVerifyButtonEnabled = false;
            _isApplyButtonEnabled = false;
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "O365QuotaExhausted"));
        }
    }


    private async Task BindDomainVerificationSettings()
    {
        if (_domain == null)
        {
            return;
        }

        var result = await OrganizationDomainController.GetO365DomainVerificationDns(_domain.OrgItemId, _domain.DomainId);

        // A null result means the DNS records are not available. GetO365Domain's Status then
        // decides whether to show the "not loaded" notice, disable Verify and start polling.
        if (result == null)
        {
            var verificationBindingState = await OrganizationDomainController.GetO365Domain(_domain.OrgItemId, _domain.DomainId);
            _o365VerificationVisible = false;
            _o365VerificationNotLoadedVisible = !verificationBindingState.Status;

            _isVerifyButtonEnabled = verificationBindingState.Status;

            if (!verificationBindingState.Status)
            {
                _timerObj?.Start();
            }
        }
        else
        {
            // Records are shown only when the domain lookup returns an item with ZoneItemId 0. A
            // null lookup fails the pattern and hides them.
            _o365VerificationVisible = await DomainController.GetDomain(_domain.DomainId) is {ZoneItemId: 0};
            _o365VerificationNotLoadedVisible = false;
            _dnsVerifications = [result];
        }
    }

    private async Task OnTimerCallback()
    {
        // Stopping first gives one retry per Start. BindDomainVerificationSettings restarts the
        // timer if the records are still missing.
        _timerObj?.Stop();
        // The timer fires outside the renderer's context, so the refresh and StateHasChanged are
        // marshalled through InvokeAsync. Errors are caught here because nothing awaits the event
        // handler.
        await InvokeAsync(async () =>
        {
            try
            {
                await BindDomainVerificationSettings();
                StateHasChanged();
            }
            catch (Exception e)
            { 
                await ErrorHelper.ToastError(JS, e);
            }
        });
    }

    private async Task SaveO365Settings()
    {
        if (_domain == null || !_isMosEnabled)
        {
            return;
        }

        try
        {
            _isSaveButtonLoading = true;

            // Example: stored NotSet with Authoritative selected reaches AddO365Domain. A stored
            // Authoritative domain with any selection other than NotSet is verified.
            if (_selectedMosDomainTypes == MosDomainTypesUi.NotSet)
            {
                await RemoveO365Domain();
            }
            else if (_domain.MosDomainType == MosDomainTypesUi.Authoritative)
            {
                await VerifyO365Domain();
            }
            else
            {
                await AddO365Domain();
            }

            // Reloading refreshes the domain, dependencies and flags so the buttons and title
            // reflect the server state after the action.
            await LoadPageAsync();
        } 
        catch (Exception e) 
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally 
        {
            // Runs even when the action throws, so the button never stays in its loading state.
            _isSaveButtonLoading = false;
        }
    }

    private async Task RemoveO365Domain()
    {
        // Polling is stopped because the removed domain no longer needs verification records.
        _timerObj?.Stop();
        await OrganizationDomainController.RemoveO365Domain(OrgItemId, DomainId);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "RemoveDomainSuccess"));

        _o365VerificationVisible = _o365VerificationNotLoadedVisible = false;
    }

    private async Task AddO365Domain()
    {
        await OrganizationDomainController.AddO365Domain(OrgItemId, DomainId);
    }

    private async Task VerifyO365Domain()
    {
        // Auto-verification is tried only when the domain has a DNS zone item (ZoneItemId > 0). If
        // that attempt fails, or there is no zone, the explicit VerifyO365Domain call follows.
        if ((await DomainController.GetDomain(_domain?.DomainId ?? 0)) is { ZoneItemId: > 0 })
        {
            if (await TryAutoVerifyO365Domain())
            {
                return;
            }
        }

        await OrganizationDomainController.VerifyO365Domain(OrgItemId, DomainId);
    }

    private async Task<bool> TryAutoVerifyO365Domain()
    {
        return await OrganizationDomainController.AutoVerifyO365Domain(OrgItemId, DomainId);
    }

    private async Task CheckO365Subscription()
    {
        if (await MicrosoftOnlineSharedController.IsO365SettingsSetUp(OrgItemId) == false)
        {
            _isVerifyButtonEnabled = false;
            _isApplyButtonEnabled = false;
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "NotMappedToO365Warning"));
        }
    }

    private bool IsSaveButtonDisabled()
    {
        // With Authoritative selected, the button is disabled once the domain is verified or while
        // the records are unavailable.
        if (_selectedMosDomainTypes == MosDomainTypesUi.Authoritative)
        {
            return _domain?.MosIsVerified == true || !_isVerifyButtonEnabled;
        }

        // Selecting NotSet for an unregistered domain would change nothing.
        if (_selectedMosDomainTypes == MosDomainTypesUi.NotSet && _domain?.MosDomainType == MosDomainTypesUi.NotSet)
        {
            return true;
        }

        // Removal is blocked while any O365 dependency exists.
        if (_selectedMosDomainTypes == MosDomainTypesUi.NotSet && _o365Dependencies is { Length: > 0 })
        {
            return true;
        }

        return !_isApplyButtonEnabled;
    }

    private string GetSaveButtonTitle()
    {
        // Reads "Verify" only when both the stored and the selected type are Authoritative and the
        // domain is still unverified; otherwise it reads "Apply".
        return _domain?.MosDomainType == MosDomainTypesUi.Authoritative && _selectedMosDomainTypes == MosDomainTypesUi.Authoritative && !_domain.MosIsVerified
        ? LocalizationHelper.Localize(this, "Verify")
            : LocalizationHelper.Localize(this, "Apply");
    }

    private DropdownSelectorItem<MosDomainTypesUi?>[] GetDomainTypeItems()
    {
        // Built once and cached in _domainTypeItems; every enum value except Unsupported becomes a
        // localized option.
        return _domainTypeItems ??= Enum.GetValues<MosDomainTypesUi>()
            .Where(value => value != MosDomainTypesUi.Unsupported)
            .Select(value => new DropdownSelectorItem<MosDomainTypesUi?>(value, LocalizationHelper.Localize(value)))
            .ToArray();
    }

    private void NavigateBack()
    {
        // The back target depends on whether the package has the Exchange 2007 quota.
        var control = _isExchange2007MailboxesEnabled ? Control.SpaceExchangeServer_Domains : Control.SpaceExchangeServer_OrgDomains;
        Nav.NavigateTo(UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId));
    }

    public void Dispose()
    {
        _timerObj?.Dispose();
        // Nulled so later `?.` calls on the timer, from callbacks or removal, become no-ops.
        _timerObj = null;
    }

    /// <summary>
    /// Interval is 25000 ms, i.e. a 25-second wait between starting the timer and the retry.
    /// </summary>
    private System.Timers.Timer _timerObj = new(25000);
    private bool _isVerifyButtonEnabled = true;
    private bool _isApplyButtonEnabled = true;
}
