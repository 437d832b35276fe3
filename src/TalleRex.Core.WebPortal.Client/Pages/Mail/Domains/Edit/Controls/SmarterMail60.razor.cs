/*
 * Edits a mail domain's SmarterMail 6 settings and writes them into a MailDomainUi. BindDomain
 * stores the domain and an administrator flag, and SaveDomain relies on both, so that call comes
 * first. Administrators save through child controls, with sharing and throttling depending on the
 * license. Other users save through static helpers fed the bound domain.
 */
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls;

public partial class SmarterMail60 : ComponentBase, IMailDomainEditControl
{
    [Inject]
    private IMailController MailController { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// Each reference is declared null! and must be assigned before SaveDomain uses it.
    /// </summary>
    private MailAccountDropdown _mailAccountRef = null!;
    private SmarterMailFeatures _featuresRef = null!;
    private SmarterMailSharing _sharingRef = null!;
    private SmarterMailThrottling _throttlingRef = null!;
    private SmarterMailLimits _limitsRef = null!;

    private MailDomainUi? _mailDomain;
    private bool _advancedSettingsVisible;

    public async Task BindDomain(MailDomainUi mailDomain)
    {
        // Check user role
        var user = await AuthStateProvider.GetCurrentUser();
        // Any role other than Administrator hides advanced settings and routes saving through the
        // static helpers.
        _advancedSettingsVisible = user.Role == UserRoleUi.Administrator;

        _mailDomain = mailDomain;
        // Triggers a Blazor re-render after the domain and flag change.
        StateHasChanged();
    }

    public async Task SaveDomain(MailDomainUi mailDomain)
    {
        // Save Mail Account as it's not included in the server domain
        _mailAccountRef.SaveDomain(mailDomain);
       
        if (_advancedSettingsVisible)
        {
            // Save advanced settings inside controls
            _featuresRef.SaveDomain(mailDomain);
            _limitsRef.SaveDomain(mailDomain);
            SaveDomainAccordingToLicenseType(mailDomain, _mailDomain?.LicenseType);
        }
        else
        {
            // Save the regular user settings
            SmarterMailFeatures.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain, SmarterMailVersions.SmarterMail6);
            // With no bound domain, an empty MailDomainUi is used as the source rather than null.
            SmarterMailSharing.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
            SmarterMailThrottling.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
            SmarterMailLimits.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain, SmarterMailVersions.SmarterMail5);
        }

        // There is no real asynchronous work here; this only completes the returned Task.
        await Task.CompletedTask;
    }

    private void SaveDomainAccordingToLicenseType(MailDomainUi mailDomain, string? license)
    {
        // The comparison ignores case, so a license of "Pro" skips the sharing and throttling
        // controls.
        if (!StringHelper.EqualsIgnoreCase(license, "pro"))
        {
            _sharingRef.SaveDomain(mailDomain);
            _throttlingRef.SaveDomain(mailDomain);
            return;
        }
        
        SmarterMailSharing.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
        SmarterMailThrottling.SaveDomain(_mailDomain ?? new MailDomainUi(), mailDomain);
    }
}
