/*
 * Loads a website's SSL certificate state and HSTS settings through the website controller and
 * decides which SSL tab to open. On initialization it first asks the controller to apply default
 * HSTS settings and then binds the certificate data. RebindSSL repeats that pair and then raises
 * OnWebsiteSettingsChanged. Controller failures are shown as five-second error toasts instead of
 * being thrown.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL;

using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.CertificateInfo;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.InstallLetsEncryptSSL;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.NewCertificate;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs;

public partial class SSL : ComponentBase
{
    /// <summary>
    /// Starts true so the first render shows the loading state before OnInitializedAsync completes.
    /// </summary>
    private bool _isLoading = true;

    [Parameter]
    public WebsiteUi Website { get; set; } = null!;

    [Parameter]
    public EventCallback OnWebsiteSettingsChanged { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<SSL> Loc { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    private SslCertificateUi? _installedSSLCertificate;
    private SslCertificateUi? _pendingSSLCertificate;
    private WebsiteHstsSettingUi? _hstsSettings;
    private SslTabsUi _selectedTab;
    private bool _isCertificateInstalled;
    private bool _isCertificatePending;
    private bool _isCertificateNotManaged;

    protected override async Task OnInitializedAsync()
    {
        // Defaults are applied before binding, so the later GetHstsSettings call reads the
        // settings after they are applied.
        await SetDefaultHSTSSettingsIfNeeded();
        await BindSSL();
    }

    private async Task BindSSL()
    {
        try
        {
            // Every field is reset first, so a rebind never keeps a certificate or tab from the
            // previous load.
            _isLoading = true;
            _selectedTab = SslTabsUi.NewCertificate;
            _isCertificateInstalled = false;
            _isCertificatePending = false;
            _isCertificateNotManaged = false;
            _installedSSLCertificate = null;
            _pendingSSLCertificate = null;

            // Get all certificates, select certificates that matches this site
            int websiteId = Website?.Id ?? 0;
            // A null Website sends id 0 to the controller.
            SslCertificateUi[] certificates = await WebsiteController.GetCertificatesForSite(websiteId);
            // When several certificates share a status, the last one seen is kept. Any installed
            // certificate selects the InstalledCertificate tab regardless of its position in the
            // array.
            foreach (SslCertificateUi? certificate in certificates)
            {
                if (certificate.Installed)
                {
                    _isCertificateInstalled = true;
                    _installedSSLCertificate = certificate;
                    _selectedTab = SslTabsUi.InstalledCertificate;
                }
                else
                {
                    _isCertificatePending = true;
                    _pendingSSLCertificate = certificate;
                }
            }

            // No installed certificate, only a pending request
            if (!_isCertificateInstalled && _isCertificatePending)
            {
                // Example: one certificate with Installed false gives pending true and installed
                // false, so this tab is chosen over NewCertificate.
                _selectedTab = SslTabsUi.PendingRequest;
            }

            // Maybe there are installed certificates, but they do not exist in store
            bool canBeImported = await WebsiteController.CheckCertificate(websiteId);
            // True only when nothing installed was found yet the controller reports an importable
            // certificate. Any installed certificate forces this to false.
            _isCertificateNotManaged = !_isCertificateInstalled && canBeImported;

            // HSTS settings are fetched only for an installed certificate and stay null otherwise.
            _hstsSettings = _isCertificateInstalled ? await WebsiteController.GetHstsSettings(websiteId) : null;
        }
        catch (Exception e)
        {
            // After a failure, the fields keep the reset values set above, and the finally block
            // still clears _isLoading.
            await ErrorHelper.ToastError(Js, e, Loc["GetSSLError"], 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task SetDefaultHSTSSettingsIfNeeded()
    {
        try
        {
            int websiteId = Website?.Id ?? 0;
            await WebsiteController.SetDefaultHstsSettingsIfNeeded(websiteId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, Loc["SetDefaultHSTSSettingsError"], 5000);
        }
    }

    private async Task RebindSSL()
    {
        await SetDefaultHSTSSettingsIfNeeded();
        await BindSSL();
        // The parent is notified only after both steps finish. Their errors are toasted rather
        // than thrown, so this call still runs after a failure.
        await OnWebsiteSettingsChanged.InvokeAsync();
    }

    public async Task SetHSTSSettings()
    {
        try
        {
            int websiteId = Website?.Id ?? 0;
            // When no settings were loaded, a new default WebsiteHstsSettingUi is sent instead of
            // null.
            await WebsiteController.SetHstsSettings(websiteId, _hstsSettings ?? new WebsiteHstsSettingUi());
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, Loc["SetHSTSSettingsError"], 5000);
        }
    }
}
