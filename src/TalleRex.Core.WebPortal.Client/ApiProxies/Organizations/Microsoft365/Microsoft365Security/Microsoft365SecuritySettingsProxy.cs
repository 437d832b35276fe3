/*
 * Sends the Microsoft 365 security-settings calls from the client to the server, each as a POST to
 * a path made from a fixed prefix and the matching interface method name. Three features (safe
 * links, spam filtering and standard protection) follow the same pattern: a check that returns a
 * bool and a configure call that returns nothing, and both send the org item id with the full
 * settings model. The license checks are keyed by package id instead of org item id. Every call
 * has an overload that forwards a cancellation token and a timeout to the base Post, and one that
 * calls Post without them.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// The class implements the controller interface that ProxyBase is closed over, so client code can
/// use it wherever that interface is expected.
/// </summary>
public class Microsoft365SecuritySettingsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IMicrosoft365SecuritySettingsController>(httpClientFactory, navigationManager),
        IMicrosoft365SecuritySettingsController
{
    /// <summary>
    /// Paths are this prefix plus a slash and the interface method name, for example
    /// Organizations/Microsoft365/Microsoft365Security/Microsoft365SecuritySettings/GetSecuritySettings.
    /// </summary>
    private const string Route = "Organizations/Microsoft365/Microsoft365Security/Microsoft365SecuritySettings";

    public async Task<Microsoft365SecuritySettingsUi> GetSecuritySettings(int orgItemId)
    {
        // The org item id is posted as a bare int, and the response is read as a settings model
        // that UpdateSecuritySettings can send back.
        return await Post<Microsoft365SecuritySettingsUi>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.GetSecuritySettings)}", orgItemId);
    }

    /// <summary>
    /// Same path and body as the one-argument overload; the token and timeout are passed through
    /// unchanged, even when null.
    /// </summary>
    public async Task<Microsoft365SecuritySettingsUi> GetSecuritySettings(int orgItemId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<Microsoft365SecuritySettingsUi>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.GetSecuritySettings)}", orgItemId, cancellationToken,
            timeout);
    }

    public async Task UpdateSecuritySettings(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // The payload properties are named orgItemId and securitySettingsUi after the parameters,
        // so renaming either parameter changes the payload shape.
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.UpdateSecuritySettings)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task UpdateSecuritySettings(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.UpdateSecuritySettings)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task<bool> SafeLinksSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // The whole settings model goes with the check, so the bool answers for the settings the
        // caller holds as well as the org item. The body has the same shape as
        // SafeLinksSettingsConfigure's.
        return await Post<bool>($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task<bool> SafeLinksSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task SafeLinksSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // Returns no value, so a caller learns nothing here about whether configuration succeeded
        // beyond the awaited task finishing.
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsConfigure)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task SafeLinksSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksSettingsConfigure)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task<bool> SafeLinksLicenseExists(int packageId)
    {
        // Keyed by package id, not org item id, so the caller needs the package of the
        // organization before it can ask whether the license exists.
        return await Post<bool>($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksLicenseExists)}", packageId);
    }

    public async Task<bool> SafeLinksLicenseExists(int packageId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<bool>($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SafeLinksLicenseExists)}", packageId,
            cancellationToken, timeout);
    }

    public async Task<bool> SpamFilteringSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // Same body as the safe-links check; only the method name in the path differs.
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SpamFilteringSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task<bool> SpamFilteringSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SpamFilteringSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task SpamFilteringSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // Posts the same pair of values as the spam-filtering check, to the configure path
        // instead.
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SpamFilteringSettingsConfigure)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task SpamFilteringSettingsConfigure(int orgItemId, Microsoft365SecuritySettingsUi securitySettingsUi,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.SpamFilteringSettingsConfigure)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task<bool> StandardProtectionSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        // Builds the standard-protection check on the same pattern: prefix, method name, org item
        // id and settings model.
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task<bool> StandardProtectionSettingsIsConfigured(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionSettingsIsConfigured)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task StandardProtectionSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi)
    {
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionSettingsConfigure)}",
            new { orgItemId, securitySettingsUi });
    }

    public async Task StandardProtectionSettingsConfigure(int orgItemId,
        Microsoft365SecuritySettingsUi securitySettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionSettingsConfigure)}",
            new { orgItemId, securitySettingsUi }, cancellationToken, timeout);
    }

    public async Task<bool> StandardProtectionPolicyLicenseExists(int packageId)
    {
        // Like SafeLinksLicenseExists, this sends a bare package id, not an org item id or
        // settings model.
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyLicenseExists)}", packageId);
    }

    public async Task<bool> StandardProtectionPolicyLicenseExists(int packageId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyLicenseExists)}", packageId,
            cancellationToken, timeout);
    }

    public async Task<bool> StandardProtectionPolicyInitialized(int orgItemId)
    {
        // Sends only the org item id, with no settings model, unlike the IsConfigured checks
        // above.
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyInitialized)}", orgItemId);
    }

    public async Task<bool> StandardProtectionPolicyInitialized(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<bool>(
            $"{Route}/{nameof(IMicrosoft365SecuritySettingsController.StandardProtectionPolicyInitialized)}", orgItemId,
            cancellationToken, timeout);
    }
}
