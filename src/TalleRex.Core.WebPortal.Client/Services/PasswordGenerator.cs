/*
 * Generates passwords that follow the policy for an owner id and policy type. GetPasswordPolicy
 * picks the lookup by type. Each lookup fetches the policy from its controller and caches it per
 * type and owner id with a one minute sliding expiration. The Ftp, Vps and SQL lookups turn the
 * extended UI policy into a plain PasswordPolicy. The resolved policy, optionally with a new
 * MaxLength, goes to the shared generator; GeneratePassword skips the lookup for a policy the
 * caller already holds.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Threading.Tasks;
using PasswordManagement = TalleRex.Core.WebPortal.Shared.Services.PasswordGenerator;

namespace TalleRex.Core.WebPortal.Client.Services
{
    /// <summary>
    /// Password generator throughout the application
    /// </summary>
    public class PasswordGenerator
    {
        private readonly IUsersController _usersProxy;
        private readonly PasswordManagement _passwordGenerator;
        private readonly IMemoryCache _memoryCache;
        /// <summary>
        /// Sliding window used by every cache entry below: an entry is dropped after one minute
        /// without reads, and each read extends it.
        /// </summary>
        private readonly TimeSpan _offsetOneMinute = TimeSpan.FromMinutes(1);
        private readonly IOrganizationSharedController _organizationSharedController;
        private readonly IDatabasePoliciesController _databasePoliciesController;
        private readonly IHyperVPoliciesController _hyperVPoliciesController;
        private readonly IWebPoliciesController _webPoliciesController;

        public PasswordGenerator(
            IUsersController usersProxy,
            IMemoryCache memoryCache,
            IOrganizationSharedController organizationSharedController,
            IDatabasePoliciesController databasePoliciesController,
            IHyperVPoliciesController hyperVPoliciesController,
            IWebPoliciesController webPoliciesController)
        {
            _usersProxy = usersProxy;
            _memoryCache = memoryCache;
            _passwordGenerator = new PasswordManagement();
            _organizationSharedController = organizationSharedController;
            _databasePoliciesController = databasePoliciesController;
            _hyperVPoliciesController = hyperVPoliciesController;
            _webPoliciesController = webPoliciesController;
        }

        public async Task<string> GeneratedPassword(int? policyOwnerId, PasswordPolicyType passwordPolicyType)
        {
            var policy = await GetPasswordPolicy(policyOwnerId, passwordPolicyType);
            return _passwordGenerator.GenerateForPolicy(policy);
        }

        /// <summary>
        /// Generates a password using the policy for (<paramref name="policyOwnerId"/>, <paramref name="passwordPolicyType"/>)
        /// with MaxLength overridden by <paramref name="length"/> when > 0. MinLength, charset, breach tolerance,
        /// and username exclusion remain policy-driven. Null/0 max-length override falls back to plain generation.
        /// </summary>
        public async Task<string> GeneratedPassword(int? policyOwnerId, PasswordPolicyType passwordPolicyType, int? length)
        {
            var policy = await GetPasswordPolicy(policyOwnerId, passwordPolicyType);
            // Negative lengths are also ignored. Example: length 16 on a policy with MinLength 8
            // and MaxLength 12 gives MinLength 8 and MaxLength 16.
            if (length is > 0)
                policy = WithMaxLength(policy, length.Value);
            return _passwordGenerator.GenerateForPolicy(policy);
        }

        public string GeneratePassword(PasswordPolicy policy) => _passwordGenerator.GenerateForPolicy(policy);

        /// <summary>
        /// A new object is built because the fetched policy is the instance held in the memory
        /// cache. Changing it would alter later passwords for the same owner while the entry lives.
        /// </summary>
        private static PasswordPolicy WithMaxLength(PasswordPolicy policy, int maxLength) => new()
        {
            MinLength = policy.MinLength,
            MaxLength = maxLength,
            MinNumbers = policy.MinNumbers,
            MinUpperCase = policy.MinUpperCase,
            MinSymbols = policy.MinSymbols,
            BreachTolerance = policy.BreachTolerance,
            NotEqualToUserName = policy.NotEqualToUserName,
        };

        private async Task<PasswordPolicy> GetPasswordPolicy(int? policyOwnerId, PasswordPolicyType passwordPolicyType)
        {
            PasswordPolicy passwordPolicy;
            // Each type has its own cache key prefix, so a Customer and an OrganizationUser policy
            // for the same owner id are cached apart.
            switch (passwordPolicyType)
            {
                case PasswordPolicyType.Customer:
                    passwordPolicy = await GetUserPasswordPolicy(policyOwnerId);
                    break;
                case PasswordPolicyType.OrganizationUser:
                    passwordPolicy = await GetOrganizationPasswordPolicy(policyOwnerId);
                    break;
                case PasswordPolicyType.MsSqlUser:
                    passwordPolicy = await GetMsSqlPolicySettings(policyOwnerId);
                    break;
                case PasswordPolicyType.MySqlUser:
                    passwordPolicy = await GetMySqlPolicySettings(policyOwnerId);
                    break;
                case PasswordPolicyType.Vps:
                    passwordPolicy = await GetHyperVPolicySettings(policyOwnerId);
                    break;
                case PasswordPolicyType.Ftp:
                    passwordPolicy = await GetFtpPolicySettings(policyOwnerId);
                    break;
                default:
                    // Any other policy type yields null without a lookup.
                    return null;
            }

            return passwordPolicy;
        }

        private async Task<PasswordPolicy> GetFtpPolicySettings(int? policyOwnerId)
        {
            // key
            var cacheKey = $"FtpUserPasswordGenerator_{policyOwnerId}";
            // GetOrCreateAsync runs the factory only when the key is missing; otherwise the cached
            // policy is returned without calling the controller.
            return await _memoryCache.GetOrCreateAsync(cacheKey, async ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                // A null owner id is sent as 0 here and in the Vps and SQL lookups, while the org
                // and user lookups pass the nullable id through.
                var policy = await _webPoliciesController.GetFtpPolicySettings(policyOwnerId.GetValueOrDefault());
                return MapFromExtendedPolicyToPolicy(policy.AccounPasswordPolicy);
            });
        }

        private async Task<PasswordPolicy> GetHyperVPolicySettings(int? policyOwnerId)
        {
            // key
            var cacheKey = $"VpsUserPasswordGenerator_{policyOwnerId}";
            return await _memoryCache.GetOrCreateAsync(cacheKey, async ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                var policy = await _hyperVPoliciesController.GetHyperVPolicySettings(policyOwnerId.GetValueOrDefault());
                return MapFromExtendedPolicyToPolicy(policy.PasswordPolicy);
            });
        }

        private async Task<PasswordPolicy> GetMySqlPolicySettings(int? policyOwnerId)
        {
            // key
            var cacheKey = $"MySQLUserPasswordGenerator_{policyOwnerId}";
            return await _memoryCache.GetOrCreateAsync(cacheKey, async ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                var policy = await _databasePoliciesController.GetMySqlPolicySettings(policyOwnerId.GetValueOrDefault());
                return MapFromExtendedPolicyToPolicy(policy.UserPasswordPolicy);
            });
        }

        private async Task<PasswordPolicy> GetMsSqlPolicySettings(int? policyOwnerId)
        {
            // key
            var cacheKey = $"MsSQLUserPasswordGenerator_{policyOwnerId}";
            return await _memoryCache.GetOrCreateAsync(cacheKey, async ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                var policy = await _databasePoliciesController.GetMsSqlPolicySettings(policyOwnerId.GetValueOrDefault());
                return MapFromExtendedPolicyToPolicy(policy.UserPasswordPolicy);
            });
        }

        private async Task<PasswordPolicy> GetOrganizationPasswordPolicy(int? policyOwnerId)
        {
            // key
            var cacheKey = $"OrgPasswordGenerator_{policyOwnerId}";
            // The controller's task is returned directly, so its PasswordPolicy is cached as
            // received, with no mapping.
            return await _memoryCache.GetOrCreateAsync(cacheKey, ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                return _organizationSharedController.GetOrganizationPasswordPolicy(policyOwnerId);
            });
        }

        private async Task<PasswordPolicy> GetUserPasswordPolicy(int? policyOwnerId)
        {
            // key
            var cacheKey = $"UserPasswordGenerator_{policyOwnerId}";
            return await _memoryCache.GetOrCreateAsync(cacheKey, ent =>
            {
                ent.SetSlidingExpiration(_offsetOneMinute);
                return _usersProxy.GetPasswordPolicy(policyOwnerId);
            });
        }

        private static PasswordPolicy MapFromExtendedPolicyToPolicy(PasswordPolicyExtendedUi extendedPolicy)
        {
            // The extended policy is assigned to a PasswordPolicy variable and its seven rule
            // values are copied into a new PasswordPolicy, which is what the cache then holds.
            PasswordPolicy basePolicy = extendedPolicy;
            return new PasswordPolicy()
            {
                MinLength = basePolicy.MinLength,
                MaxLength = basePolicy.MaxLength,
                MinNumbers = basePolicy.MinNumbers,
                MinUpperCase = basePolicy.MinUpperCase,
                MinSymbols = basePolicy.MinSymbols,
                BreachTolerance = basePolicy.BreachTolerance,
                NotEqualToUserName = basePolicy.NotEqualToUserName
            };
        }
    }
}
