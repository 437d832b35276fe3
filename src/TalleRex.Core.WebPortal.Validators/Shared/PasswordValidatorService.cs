/*
 * Resolves which password policy applies to a validation request from keys in its root context
 * data, and caches each result in IMemoryCache with a one-minute sliding expiration.
 * GetPasswordPolicy tries a user-based lookup first, then a VPS package lookup, then an
 * organization lookup. It returns null when none applies or the data is null. The user-based path
 * picks a database, FTP, web or general user policy from the ResourceGroup prefix. The database,
 * FTP, VPS and web sources return an extended policy, which MapFromExtendedPolicyToPolicy narrows
 * to a PasswordPolicy.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebPortal.Validators.Shared;

public class PasswordValidatorService : IValidationService
{
    private readonly IUsersController _usersController;
    private readonly IOrganizationSharedController _organizationSharedController;
    private readonly IDatabasePoliciesController _databasePoliciesController;
    private readonly IMemoryCache _cache;
    private readonly IHyperVPoliciesController _hyperVPoliciesController;
    private readonly IWebPoliciesController _webPoliciesController;
    /// <summary>
    /// Each cache read restarts the minute, so a policy that is read at least once a minute stays
    /// cached. A later policy change is seen only after the entry goes unread for a full minute.
    /// </summary>
    private readonly TimeSpan _offsetOneMinute = TimeSpan.FromMinutes(1);
    
    public PasswordValidatorService(
        IUsersController usersController,
        IOrganizationSharedController organizationSharedController,
        IDatabasePoliciesController databasePoliciesController,
        IMemoryCache cache,
        IHyperVPoliciesController hyperVPoliciesController, 
        IWebPoliciesController webPoliciesController)
    {
        _usersController = usersController;
        _organizationSharedController = organizationSharedController;
        _databasePoliciesController = databasePoliciesController;
        _cache = cache;
        _hyperVPoliciesController = hyperVPoliciesController;
        _webPoliciesController = webPoliciesController;
    }
    
    public async Task<PasswordPolicy> GetPasswordPolicy(IDictionary<string, object> rootContextData)
    {
        if (rootContextData == null)
        {
            return null;
        }

        // A user lookup that reports no match falls through to the package and organization
        // checks. For example, UserId 5 with ResourceGroup "VPS2012" and PackageId 7 matches no
        // user prefix and ends at the VPS branch under the key VpsUserPasswordValidator_7.
        if (rootContextData.TryGetValue("UserId", out var userId))
        {
            var (hasValue, cachedPasswordPolicy) = await TryGetPasswordPolicyByUser(rootContextData, userId);
            if (hasValue) return cachedPasswordPolicy;
        }

        // This branch needs both PackageId and a ResourceGroup that starts with vps in any case.
        // ToString lets the group be any object.
        if (rootContextData.TryGetValue("PackageId", out var packageId) &&
            rootContextData.TryGetValue("ResourceGroup", out var resourceGroup) &&
            (resourceGroup.ToString()?.StartsWith("vps", StringComparison.OrdinalIgnoreCase) ?? false))
        {
            return await _cache.GetOrCreateAsync(
                $"VpsUserPasswordValidator_{packageId}", async entry =>
                {
                    entry.SetSlidingExpiration(_offsetOneMinute);
                    var hyperVSettings =
                        await _hyperVPoliciesController.GetHyperVPolicySettingsByPackageId((int)packageId);
                    return MapFromExtendedPolicyToPolicy(hyperVSettings.PasswordPolicy);
                });
        }

        if (rootContextData.TryGetValue("OrgItemId", out var orgItemId))
        {
            // The organization controller already returns a PasswordPolicy, so no mapping step is
            // needed.
            return await _cache.GetOrCreateAsync($"OrgPasswordValidator_{orgItemId}", async entry =>
            {
                entry.SetSlidingExpiration(_offsetOneMinute);
                return await _organizationSharedController.GetOrganizationPasswordPolicy((int)orgItemId);
            });
        }

        return null;
    }

    /// <summary>
    /// hasValue tells the caller whether this lookup decided the policy. It is separate from the
    /// policy itself, which can be null.
    /// </summary>
    private async Task<(bool hasValue, PasswordPolicy cachedPasswordPolicy)> TryGetPasswordPolicyByUser(
        IDictionary<string, object> rootContextData, object userId)
    {
        PasswordPolicy cachedPasswordPolicy = null;
        // With no ResourceGroup at all, the general user policy applies. With one, only the listed
        // prefixes decide.
        if (rootContextData.TryGetValue("ResourceGroup", out var resourceGroupValue))
        {
            var resourceGroupString = resourceGroupValue.ToString();

            // An empty group counts as undecided, not as the general user case.
            if (string.IsNullOrEmpty(resourceGroupString))
            {
                return (false, null);
            }

            // Prefixes are compared case-insensitively, in this order. mssql and mysql differ at
            // the second letter, so neither shadows the other.
            if (resourceGroupString.StartsWith("mssql", StringComparison.OrdinalIgnoreCase))
            {
                cachedPasswordPolicy = await _cache.GetOrCreateAsync(
                    $"MsSQLUserPasswordValidator_{userId}", async entry =>
                    {
                        entry.SetSlidingExpiration(_offsetOneMinute);
                        var mssqlSettings = await _databasePoliciesController.GetMsSqlPolicySettings((int)userId);
                        return MapFromExtendedPolicyToPolicy(mssqlSettings.UserPasswordPolicy);
                    });
                return (true, cachedPasswordPolicy);
            }

            if (resourceGroupString.StartsWith("mysql", StringComparison.OrdinalIgnoreCase))
            {
                cachedPasswordPolicy = await _cache.GetOrCreateAsync(
                    $"MySQLUserPasswordValidator_{userId}", async entry =>
                    {
                        entry.SetSlidingExpiration(_offsetOneMinute);
                        var mysqlSettings = await _databasePoliciesController.GetMySqlPolicySettings((int)userId);
                        return MapFromExtendedPolicyToPolicy(mysqlSettings.UserPasswordPolicy);
                    });
                return (true, cachedPasswordPolicy);
            }

            if (resourceGroupString.StartsWith("ftp", StringComparison.OrdinalIgnoreCase))
            {
                cachedPasswordPolicy = await _cache.GetOrCreateAsync(
                    $"FtpUserPasswordGenerator_{userId}", async entry =>
                    {
                        entry.SetSlidingExpiration(_offsetOneMinute);
                        var ftpSettings = await _webPoliciesController.GetFtpPolicySettings((int)userId);
                        return MapFromExtendedPolicyToPolicy(ftpSettings.AccounPasswordPolicy);
                    });
                return (true, cachedPasswordPolicy);
            }

            // A web group without a WebPasswordType entry is left undecided. The entry is cast
            // straight to WebPasswordTypesUi, so it must hold that enum boxed.
            if (resourceGroupString.StartsWith("web", StringComparison.OrdinalIgnoreCase) && 
                rootContextData.TryGetValue("WebPasswordType", out var webPasswordTypeUiObject))
            {
                cachedPasswordPolicy = await GetWebPasswordPolicy((int)userId, (WebPasswordTypesUi)webPasswordTypeUiObject);
                return (true, cachedPasswordPolicy);
            }
        }
        else
        {
            cachedPasswordPolicy = await _cache.GetOrCreateAsync(
                $"UserPasswordValidator_{userId}", async entry =>
                {
                    entry.SetSlidingExpiration(_offsetOneMinute);
                    return await _usersController.GetPasswordPolicy((int)userId);
                });
            return (true, cachedPasswordPolicy);
        }

        // Reached for an unlisted prefix such as vps, so the caller goes on to the package lookup.
        return (false, cachedPasswordPolicy);
    }

    private async Task<PasswordPolicy> GetWebPasswordPolicy(int userId, WebPasswordTypesUi webPasswordType)
    {
        // The key includes the enum name, so a user's publishing and remote-management policies
        // are cached apart.
        return await _cache.GetOrCreateAsync($"{webPasswordType}PasswordValidator_{userId}", async entry =>
        {
            entry.SetSlidingExpiration(_offsetOneMinute);
            PasswordPolicyExtendedUi policySettings = null;
            // The web settings are fetched before the switch, even for a type that then yields
            // null.
            var webSettings = await _webPoliciesController.GetWebPolicySettings(userId);
            switch (webPasswordType)
            {
                case WebPasswordTypesUi.WebPublishing:
                    policySettings = webSettings.WebPublishingPasswordPolicy;
                    break;
                case WebPasswordTypesUi.RemoteManagement:
                    policySettings = webSettings.RemoteManagementPasswordPolicy;
                    break;
                default:
                    return null;
            }

            return MapFromExtendedPolicyToPolicy(policySettings);
        });
    }

    /// <summary>
    /// Copies the seven policy limits field by field.
    /// </summary>
    private static PasswordPolicy MapFromExtendedPolicyToPolicy(PasswordPolicyExtendedUi extendedPolicy)
    {
        return new PasswordPolicy
        {
            MinLength = extendedPolicy.MinLength,
            MaxLength = extendedPolicy.MaxLength,
            MinNumbers = extendedPolicy.MinNumbers,
            MinUpperCase = extendedPolicy.MinUpperCase,
            MinSymbols = extendedPolicy.MinSymbols,
            BreachTolerance= extendedPolicy.BreachTolerance,
            NotEqualToUserName = extendedPolicy.NotEqualToUserName,
        };
    }
}
