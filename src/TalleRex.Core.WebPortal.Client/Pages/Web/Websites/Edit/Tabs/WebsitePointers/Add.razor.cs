/*
 * Blazor page where a signed-in user adds a pointer host name to an existing website, optionally
 * adding it to that site's installed certificate. On load it fetches three things in parallel: the
 * default host name, the site's installed certificate and the package's selectable domains. The
 * form edits `_websitePointer`. On create the pointer is saved first. If SSL was checked and a
 * certificate exists, the new host name is appended to the certificate's SAN list and the
 * certificate is renewed. The page then shows a success toast and returns to the website's
 * pointers tab.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebsitePointers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/add-pointer")]
public partial class Add : ComponentBase
{
    /// <summary>
    /// Bound from the query string; a missing or non-numeric value leaves it at 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int WebsiteId { get; set; }

    private List<DropdownSelectorItem<int>>? _dropdownDomains;
    private WebsitePointerAddSettingsUi _websitePointer = new();
    private SslCertificateUi? _sslCertificate;
    /// <summary>
    /// True only when the installed certificate is a Let's Encrypt one; false when no certificate
    /// is installed.
    /// </summary>
    private bool _isSSLEnabled;
    private bool _isSSLChecked;
    private bool _isPageLoading = true;
    private bool _isButtonLoading;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The three loads write separate fields, so their order does not matter. If any one
            // throws, a single error toast is shown, and fields set by the other loads keep their
            // values.
            await Task.WhenAll
            (
                GetHostName(),
                GetSSLCertificate(),
                GetDropdownDomains()
            );
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["AddWebsitePointerError"], 5000);
        }
        finally
        {
            // Clears the loading state even after a failed load, so the page still renders.
            _isPageLoading = false;
        }
        await base.OnInitializedAsync();
    }

    private async Task GetHostName()
    {
        var authUser = await Auth.GetCurrentUser();
        // A user without an id is looked up as user 0.
        _websitePointer.HostName = await WebsiteController.GetHostNameFromSettings(authUser.UserId.GetValueOrDefault());
    }

    private async Task GetSSLCertificate()
    {
        var certificates = await WebsiteController.GetCertificatesForSite(WebsiteId);
        // Picks the first installed certificate, or null when the list is null or none is
        // installed.
        _sslCertificate = certificates?.FirstOrDefault(o => o.Installed);
        _isSSLEnabled = _sslCertificate?.IsLetsEncryptCertificate ?? false;
    }

    private async Task GetDropdownDomains()
    {
        var domains = await DomainController.GetMyDomains(PackageId);
        _dropdownDomains = [];
        // Domains appear sorted by name and domain pointers are skipped, so only real domains can
        // be chosen; a null name becomes an empty label.
        foreach (var domain in domains.OrderBy(domain => domain.Name))
        {
            if (domain.IsDomainPointer)
                continue;
            _dropdownDomains.Add(new(domain.Id, domain.Name ?? string.Empty, false));
        }
    }

    private async Task OnCreateButton()
    {
        try
        {
            _isButtonLoading = true;
            _websitePointer.WebsiteId = WebsiteId;
            await WebsiteController.AddWebsitePointer(_websitePointer);

            if (_isSSLChecked && _sslCertificate != null)
            {
                var domain = _dropdownDomains?.FirstOrDefault(x => x.Key == _websitePointer.DomainId);
                var domainLabel = domain?.Label;
                var newSan = _websitePointer.HostName + (string.IsNullOrEmpty(domainLabel) ? string.Empty : "." + domainLabel);

                if (string.IsNullOrEmpty(_sslCertificate.San))
                {
                    _sslCertificate.San = newSan;
                }
                else
                {
                    _sslCertificate.San += "," + newSan;
                }
                // The pointer is already saved at this point. If the renewal throws, the error
                // toast shows, no redirect happens, and the in-memory SAN keeps the appended name.
                await WebsiteController.RenewLetsEncryptCertificate(_sslCertificate);
            }
            await JsHelper.ToastSuccess(Js, Loc["AddWebsitePointerSuccess"]);
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["AddWebsitePointerError"], 5000);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    private void RedirectBack()
    {
        // Sets both the item id and the tab query value so the edit page opens directly on the
        // pointers tab.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem, packageId: PackageId,
            queryParams: new() { [QueryParam.Websites_ItemId] = WebsiteId.ToString(), [new("tab")] = WebsiteTabsUi.WebsitePointers.ToString() }));
    }

    [Inject]
    private NavigationManager Nav { get; set; } = null!;
    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;
    [Inject]
    private IStringLocalizer<Add> Loc { get; set; } = null!;
    [Inject]
    private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject]
    private IDomainController DomainController { get; set; } = null!;
}
