/*
 * Serves authorized POST endpoints that read, save, check and apply an organization's Microsoft
 * 365 security settings through the enterprise-server proxies. GetSecuritySettings combines the
 * organization's stored security settings with its O365 settings. It then fills spam-filtering
 * policies from the administrator's global Exchange Online policy, unless the organization
 * overrides that policy with its own complete set. The update and the check/configure actions map
 * the incoming UI model with WebMapper. Each check/configure action forwards only its own slice
 * (safe links, spam filtering or standard protection) to the Exchange Online proxy. Each
 * IsConfigured action builds the same payload as its Configure counterpart.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365.Microsoft365Security;

[Authorize]
[ApiController]
[Route("api/Organizations/Microsoft365/Microsoft365Security/[controller]/[action]")]
public class Microsoft365SecuritySettingsController : ControllerBaseExt, IMicrosoft365SecuritySettingsController
{
    public Microsoft365SecuritySettingsController(IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser)
        : base(proxyProvider, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<Microsoft365SecuritySettingsUi> GetSecuritySettings(
        int orgItemId)
    {
        // Both requests start before either is awaited, so they run concurrently. Awaiting them
        // one after the other still surfaces an exception from either.
        var securitySettingsTask = Proxies.Organizations.GetOrganizationMicrosoft365SecuritySettingsAsync(orgItemId);
        var o365SettingsTask = Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        var securitySettings = await securitySettingsTask;
        var o365Settings = await o365SettingsTask;

        // A missing settings record yields a default UI model instead of null, so the property
        // reads and writes below never dereference null.
        var result = securitySettings is not null
            ? WebMapper.ToMicrosoft365SecuritySettingsUi(securitySettings)
            : new Microsoft365SecuritySettingsUi();

        // If there are no O365 settings, AppPermissionsReadOnly defaults to false.
        result.AppPermissionsReadOnly = o365Settings?.AppPermissionsReadOnly ?? false;
        
        // The global policy is skipped only when the organization overrides it and all three
        // policies are present. For example, override true with a null AntiPhish policy falls
        // through, so the gap gets filled.
        if (result.SpamFilteringOverrideGlobalPolicy
            && result.SpamFilteringAntiMalwarePolicy is not null
            && result.SpamFilteringAntiPhishPolicy is not null
            && result.SpamFilteringAntiSpamPolicy is not null)
            return result;

        // Any exception while fetching or mapping the global policy is swallowed by the catch
        // below. That catch only ensures the three policies are non-null, so the settings are
        // still returned.
        try
        {
            var globalPolicy = await Proxies.Users.GetAdminGlobalExchangeOnlineSecurityPolicyAsync();
            
            if (globalPolicy is not null)
            {
                var uiPolicy = WebMapper.ToGlobalExchangeOnlineSecurityPolicyUi(globalPolicy);
                
                // Each part of the mapped global policy falls back to an empty instance, so
                // neither branch below can store null.
                var antiMalware = uiPolicy?.AntiMalwarePolicy ?? new Microsoft365SecurityAntiMalwarePolicyUi();
                var antiPhish = uiPolicy?.AntiPhishPolicy ?? new Microsoft365SecurityAntiPhishPolicyUi();
                var antiSpam = uiPolicy?.AntiSpamPolicy ?? new Microsoft365SecurityAntiSpamPolicyUi();

                // Without an override, the organization's own policies are replaced wholesale by
                // the global ones, even if they were set.
                if (!result.SpamFilteringOverrideGlobalPolicy)
                {

                    result.SpamFilteringAntiMalwarePolicy = antiMalware;
                    result.SpamFilteringAntiPhishPolicy = antiPhish;
                    result.SpamFilteringAntiSpamPolicy = antiSpam;
                }
                else
                {

                    // With an override, only the missing policies are taken from the global
                    // policy. The organization's existing values are kept.
                    result.SpamFilteringAntiMalwarePolicy ??= antiMalware;
                    result.SpamFilteringAntiPhishPolicy ??= antiPhish;
                    result.SpamFilteringAntiSpamPolicy ??= antiSpam;
                }
            }
            else
            {

                // With no global policy available, only null policies are filled, using empty
                // defaults.
                result.SpamFilteringAntiMalwarePolicy ??= new Microsoft365SecurityAntiMalwarePolicyUi();
                result.SpamFilteringAntiPhishPolicy ??= new Microsoft365SecurityAntiPhishPolicyUi();
                result.SpamFilteringAntiSpamPolicy ??= new Microsoft365SecurityAntiSpamPolicyUi();
            }
        }
        catch
        {

            result.SpamFilteringAntiMalwarePolicy ??= new Microsoft365SecurityAntiMalwarePolicyUi();
            result.SpamFilteringAntiPhishPolicy ??= new Microsoft365SecurityAntiPhishPolicyUi();
            result.SpamFilteringAntiSpamPolicy ??= new Microsoft365SecurityAntiSpamPolicyUi();
        }

        // Every path reaching this return, like the early return, leaves all three spam-filtering
        // policies non-null.
        return result;
    }

    [HttpPost]
    public async Task UpdateSecuritySettings(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // An error result from the proxy is raised as an API exception rather than returned. On
        // success the action returns nothing.
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        var result = await Proxies.Organizations.UpdateOrganizationMicrosoft365SecuritySettingsAsync(orgItemId, securitySettings);
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<bool> SafeLinksSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Null domain or do-not-rewrite lists stay null through the ?. operators. From each
        // do-not-rewrite entry, only its Url is sent.
        var result = await Proxies.ExchangeOnline.Microsoft365SecuritySafeLinksSettingsIsConfiguredAsync(orgItemId, securitySettings.SafeLinksDomains?.ToArray(), securitySettings.SafeLinksDoNotRewriteUrls?.Select(x => x.Url).ToArray());
        return result;
    }

    [HttpPost]
    public async Task SafeLinksSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Sends the same two arrays that SafeLinksSettingsIsConfigured sends for the same input
        // model.
        await Proxies.ExchangeOnline.Microsoft365SecuritySafeLinksSettingsConfigureAsync(orgItemId, securitySettings.SafeLinksDomains?.ToArray(), securitySettings.SafeLinksDoNotRewriteUrls?.Select(x => x.Url).ToArray());
    }

    [HttpPost]
    public async Task<bool> SafeLinksLicenseExists(int packageId)
    {
        // Takes a packageId rather than an orgItemId.
        var result = await Proxies.ExchangeOnline.Microsoft365SecuritySafeLinksLicenseExistsAsync(packageId);
        return result;
    }

    [HttpPost]
    public async Task<bool> SpamFilteringSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Only the override flag and the three spam-filtering policies are copied. The other
        // security settings in the model are not sent.
        var spamFilteringConfigs = new EsEoSpamFilteringConfigs()
        {
            OverrideGlobalPolicy = securitySettings.SpamFilteringOverrideGlobalPolicy,
            AntiMalwarePolicy = securitySettings.SpamFilteringAntiMalwarePolicy,
            AntiPhishPolicy = securitySettings.SpamFilteringAntiPhishPolicy,
            AntiSpamPolicy = securitySettings.SpamFilteringAntiSpamPolicy
        };
        var result = await Proxies.ExchangeOnline.Microsoft365SecuritySpamFilteringSettingsIsConfiguredAsync(orgItemId, spamFilteringConfigs);
        return result;
    }

    [HttpPost]
    public async Task SpamFilteringSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Builds the same payload as SpamFilteringSettingsIsConfigured, so the check and the
        // configure call see identical data.
        var spamFilteringConfigs = new EsEoSpamFilteringConfigs()
        {
            OverrideGlobalPolicy = securitySettings.SpamFilteringOverrideGlobalPolicy,
            AntiMalwarePolicy = securitySettings.SpamFilteringAntiMalwarePolicy,
            AntiPhishPolicy = securitySettings.SpamFilteringAntiPhishPolicy,
            AntiSpamPolicy = securitySettings.SpamFilteringAntiSpamPolicy
        };
        await Proxies.ExchangeOnline.Microsoft365SecuritySpamFilteringSettingsConfigureAsync(orgItemId, spamFilteringConfigs);
    }

    [HttpPost]
    public async Task<bool> StandardProtectionSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Copies only the four standard-protection lists: targeted users and domains, and excluded
        // senders and domains.
        var standardProtectionSettings = new EsEoStandardProtectionPolicyConfigs()
        {
            TargetedUsersToProtect = securitySettings.StandardProtectionTargetedUsersToProtect,
            TargetedDomainsToProtect = securitySettings.StandardProtectionTargetedDomainsToProtect,
            ExcludedSenders = securitySettings.StandardProtectionExcludedSenders,
            ExcludedDomains = securitySettings.StandardProtectionExcludedDomains
        };
        var result = await Proxies.ExchangeOnline.Microsoft365SecurityStandardProtectionSettingsIsConfiguredAsync(orgItemId, standardProtectionSettings);
        return result;
    }

    [HttpPost]
    public async Task StandardProtectionSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        var securitySettings = WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(securitySettingsUi);
        // Same payload as StandardProtectionSettingsIsConfigured, built from the same mapped
        // model.
        var standardProtectionSettings = new EsEoStandardProtectionPolicyConfigs()
        {
            TargetedUsersToProtect = securitySettings.StandardProtectionTargetedUsersToProtect,
            TargetedDomainsToProtect = securitySettings.StandardProtectionTargetedDomainsToProtect,
            ExcludedSenders = securitySettings.StandardProtectionExcludedSenders,
            ExcludedDomains = securitySettings.StandardProtectionExcludedDomains
        };
        await Proxies.ExchangeOnline.Microsoft365SecurityStandardProtectionSettingsConfigureAsync(orgItemId, standardProtectionSettings);
    }

    [HttpPost]
    public async Task<bool> StandardProtectionPolicyLicenseExists(int packageId)
    {
        // Like SafeLinksLicenseExists, this is keyed by packageId, not orgItemId.
        var result = await Proxies.ExchangeOnline.Microsoft365SecurityStandardProtectionPolicyLicenseExistsAsync(packageId);
        return result;
    }

    [HttpPost]
    public async Task<bool> StandardProtectionPolicyInitialized(int orgItemId)
    {
        // Unlike the other standard-protection actions, this takes only orgItemId and sends no
        // settings.
        var result = await Proxies.ExchangeOnline.Microsoft365SecurityStandardProtectionPolicyInitializedAsync(orgItemId);
        return result;
    }
}
