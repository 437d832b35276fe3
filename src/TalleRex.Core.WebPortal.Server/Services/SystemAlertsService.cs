/*
 * Assembles the dashboard alert list for an administrator from three independent probes: a stored
 * migration-error setting, Microsoft Online partner token health and AIP token health.
 * GetSystemAlertsAsync checks role and peer permissions, runs only the probes the user may see,
 * then sorts the gathered alerts and counts them by severity. Each probe reads configuration
 * stored under the system user, adds nothing while its feature is unconfigured, and logs and
 * swallows exceptions so one failing source leaves the others intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using TalleRex.Base.Access;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services;

/// <summary>
/// Collects active system alerts for the admin dashboard banner.
/// Admin-only (role 1). Scoped per request.
/// Graceful-degrade: every probe is best-effort and swallows exceptions.
/// </summary>
public class SystemAlertsService : IScopedService
{
    /// <summary>
    /// Portal-wide settings (migration errors, Azure policy) are read from and linked to this user
    /// id rather than the caller's.
    /// </summary>
    private const int SystemUserId = 1;
    private const int AdministratorRoleId = 1;

    private readonly IProxyProvider _proxies;
    private readonly AuthorizedUserProvider _authorizedUserProvider;
    private readonly UserSettingsService _userSettingsService;
    private readonly IStringLocalizer<SystemAlertsService> _localize;
    /// <summary>
    /// Token verification goes through these caches, which receive the proxy call as a delegate
    /// instead of it being called here.
    /// </summary>
    private readonly AipTokenHealthCache _aipHealthCache;
    private readonly MsolTokenHealthCache _msolHealthCache;
    private readonly PeerRoleService _peerRoleService;
    private readonly ILogger<SystemAlertsService> _logger;

    public SystemAlertsService(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUserProvider,
        UserSettingsService userSettingsService,
        IStringLocalizer<SystemAlertsService> localize,
        AipTokenHealthCache aipHealthCache,
        MsolTokenHealthCache msolHealthCache,
        PeerRoleService peerRoleService,
        ILogger<SystemAlertsService> logger)
    {
        _proxies = proxies;
        _authorizedUserProvider = authorizedUserProvider;
        _userSettingsService = userSettingsService;
        _localize = localize;
        _aipHealthCache = aipHealthCache;
        _msolHealthCache = msolHealthCache;
        _peerRoleService = peerRoleService;
        _logger = logger;
    }

    /// <summary>
    /// Builds the alert collection for the active administrator. Alert groups are
    /// independent and each self-gates on the admin's authorization so an initiator
    /// only ever sees alerts tied to features they can actually see in the portal.
    /// </summary>
    public async Task<SystemAlertsResponse> GetSystemAlertsAsync()
    {
        var user = await _authorizedUserProvider.GetUserOrNull();
        // A missing user or any role other than administrator gets a bare response with none of
        // its fields set here, before any permission or proxy call is made.
        if (user == null || user.RoleId != AdministratorRoleId)
            return new SystemAlertsResponse();

        // Policy health (MSOL/AIP) surfaces under the AzurePolicy read permission;
        // the migration-error alert surfaces under the Global FullAccess permission.
        // An initiator who can see neither reaches no alert source at all.
        var canReadAzurePolicy =
            await _peerRoleService.HasPerm(user, PeerPerm.AzurePolicy_General_Read, RoleAccessTypeUi.User, false);
        var canSeeGlobalFullAccess =
            await _peerRoleService.HasPerm(user, PeerPerm.Common_GlobalFullAccess, RoleAccessTypeUi.User, false);
        if (!canReadAzurePolicy && !canSeeGlobalFullAccess)
            return new SystemAlertsResponse();

        var alerts = new List<SystemAlertUi>();

        // Migration error belongs to the provider-configuration/global UI, not the
        // AzurePolicy page, so it is Global-FullAccess gated independently of the
        // policy health alerts.
        if (canSeeGlobalFullAccess)
            await AddMigrationErrorAlertAsync(alerts);

        if (canReadAzurePolicy)
        {
            await AddMsolRelatedAlertsAsync(alerts);
            await AddAipRelatedAlertsAsync(alerts);
        }

        // Alerts are ordered by the numeric order of SystemAlertSeverity, then newest DetectedAt
        // first; every alert built in this class is Critical, so WarningCount stays zero for these
        // sources.
        alerts = alerts.OrderBy(a => a.Severity).ThenByDescending(a => a.DetectedAt).ToList();

        // Enabled is set once the caller has passed the role and permission gates, even when no
        // alert was found.
        return new SystemAlertsResponse
        {
            Enabled = true,
            Alerts = alerts,
            CriticalCount = alerts.Count(a => a.Severity == SystemAlertSeverity.Critical),
            WarningCount = alerts.Count(a => a.Severity == SystemAlertSeverity.Warning)
        };
    }

    #region Alert section builders

    private async Task AddMigrationErrorAlertAsync(List<SystemAlertUi> alerts)
    {
        try
        {
            var errorSetting = await _proxies.Users.GetUserSettingsAsync(
                SystemUserId, UserSettings.MIGRATION_ERRORS);
            // A null settings result or a blank value means no migration error is recorded and
            // nothing is added; any failure in the read or lookup is caught below.
            var errorText = errorSetting?[UserSettings.MIGRATION_ERRORS];
            if (string.IsNullOrWhiteSpace(errorText))
                return;

            // The fixed Id and a DetectedAt of now are rebuilt on every call, so the alert does
            // not carry when the error actually occurred.
            alerts.Add(new SystemAlertUi
            {
                Id = "db-migration-failure",
                Type = SystemAlertType.DbMigrationFailure,
                Severity = SystemAlertSeverity.Critical,
                Title = _localize["DbMigrationFailure_Title"],
                Message = _localize["DbMigrationFailure_Message"],
                NavigationUrl = UrlInfo.BuildUrl(Consts.Control.UpdateDashboard_Index),
                DetectedAt = DateTime.UtcNow
            });
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "System alerts: could not read the migration-error setting; alert skipped.");
        }
    }

    private async Task AddMsolRelatedAlertsAsync(List<SystemAlertUi> alerts)
    {
        try
        {
            // When the Microsoft Online service is not configured the token check never runs; a
            // failure of this check itself is caught here, while CheckMsolTokenAsync catches its
            // own.
            var isConfigured = await _proxies.MicrosoftOnline.IsMsolServiceConfiguredAsync();
            if (!isConfigured)
                return;

            var tokenAlert = await CheckMsolTokenAsync();
            if (tokenAlert != null)
                alerts.Add(tokenAlert);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "System alerts: MSOL configuration check failed; MSOL alerts skipped.");
        }
    }

    private async Task AddAipRelatedAlertsAsync(List<SystemAlertUi> alerts)
    {
        // No try block is needed here because CheckAipTokenAsync catches its own exceptions and
        // returns null.
        var aipAlert = await CheckAipTokenAsync();
        if (aipAlert != null)
            alerts.Add(aipAlert);
    }

    #endregion

    #region Alert checks (graceful degrade)

    private async Task<SystemAlertUi> CheckMsolTokenAsync()
    {
        try
        {
            var azurePolicy = await _userSettingsService
                .GetUserSettings<AzureCspPolicyFullModel>(SystemUserId, UserSettings.AZURE_POLICY);
            // The check stops only when both the partner id and the partner application client id
            // are empty; either one set is enough to continue.
            if (azurePolicy.PartnerId.IsNullOrEmpty() &&
                azurePolicy.PartnerApplicationClientId.IsNullOrEmpty())
            {
                return null;
            }

            // The settings are read a second time in raw form, which IsStored inspects for the
            // partner center refresh token key; without it no alert is raised.
            var azurePolicySettings = await _userSettingsService
                .GetUserSettings(SystemUserId, UserSettings.AZURE_POLICY);
            if (!SecretSettingsRegistry.IsStored(
                    azurePolicySettings,
                    UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN))
            {
                return null; // not configured yet — no alert
            }

            // The verification call is passed as a lambda, so whether VerifyRefreshTokenAsync
            // actually runs on this request is up to the cache.
            var isHealthy = await _msolHealthCache.GetIsHealthyAsync(
                () => _proxies.MicrosoftOnline.VerifyRefreshTokenAsync());
            // A healthy token produces no alert and falls through to the final return null, as
            // does any caught exception.
            if (!isHealthy)
            {
                return new SystemAlertUi
                {
                    Id = "msol-token-failure",
                    Type = SystemAlertType.MsolTokenFailure,
                    Severity = SystemAlertSeverity.Critical,
                    Title = _localize["MsolTokenFailure_Title"],
                    Message = _localize["MsolTokenFailure_Message"],
                    NavigationUrl = GetAzurePolicySettingsUrl(SystemUserId),
                    DetectedAt = DateTime.UtcNow
                };
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "System alerts: MSOL token health check failed; alert suppressed.");
        }

        return null;
    }

    private async Task<SystemAlertUi> CheckAipTokenAsync()
    {
        try
        {
            var azurePolicy = await _userSettingsService
                .GetUserSettings<AzureCspPolicyFullModel>(SystemUserId, UserSettings.AZURE_POLICY);
            // AIP is checked in order: disabled, then a missing tenant or app client id, then no
            // refresh token; each returns null before the health check is reached.
            if (!azurePolicy.AipEnabled)
                return null;

            if (azurePolicy.AipTenantId.IsNullOrEmpty() || azurePolicy.AipAppClientId.IsNullOrEmpty())
                return null; // not configured yet — no alert

            // Skip (no alert) when there is no AIP refresh token to check.
            var hasRefreshToken = await _proxies.MicrosoftOnline.HasAipRefreshTokenAsync();
            if (!hasRefreshToken)
                return null;

            // As with the Microsoft Online check, the AIP cache decides whether
            // CheckAipRefreshTokenAsync is invoked, and an unhealthy result yields a Critical
            // alert linking to the same settings page.
            var isHealthy = await _aipHealthCache.GetIsHealthyAsync(
                () => _proxies.MicrosoftOnline.CheckAipRefreshTokenAsync());
            if (!isHealthy)
            {
                return new SystemAlertUi
                {
                    Id = "aip-token-failure",
                    Type = SystemAlertType.AipTokenFailure,
                    Severity = SystemAlertSeverity.Critical,
                    Title = _localize["AipTokenFailure_Title"],
                    Message = _localize["AipTokenFailure_Message"],
                    NavigationUrl = GetAzurePolicySettingsUrl(SystemUserId),
                    DetectedAt = DateTime.UtcNow
                };
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "System alerts: AIP token health check failed; alert suppressed.");
        }

        return null;
    }

    /// <summary>
    /// Builds a link to the edit-settings page of the given user with the Azure policy control and
    /// settings name as query parameters; both token alerts pass SystemUserId.
    /// </summary>
    private static string GetAzurePolicySettingsUrl(int userId)
    {
        var queryParams = new Consts.QueryParams
        {
            { Consts.QueryParam.UserAccountPolicySettings_SettingsControl, "SettingsAzurePolicy" },
            { Consts.QueryParam.UserAccountPolicySettings_SettingsName, UserSettings.AZURE_POLICY }
        };

        return UrlInfo.BuildUrl(
            Consts.Control.UserAccountPolicySettings_EditSettings, userId, queryParams: queryParams);
    }

    #endregion
}
