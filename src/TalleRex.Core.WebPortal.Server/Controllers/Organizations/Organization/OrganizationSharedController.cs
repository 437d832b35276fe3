/*
 * Exposes organization data to the web portal as HTTP actions, most of which forward one call to
 * the backend through the inherited Proxies and convert the result into UI objects with the mapper
 * aliased as OrgMapper. The two actions with "Cashed" in their names keep backend results in the
 * shared CacheService for 30 seconds, keyed by organization item id; the other actions call the
 * backend on every request. Some actions work out their results locally: service levels are
 * filtered by quota in CheckServiceLevelQuota, and the O365 icon, setup instructions and default
 * organization id are built from several backend values. Actions that repair password settings or
 * send setup instructions turn failures into ApiException with localized messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using EnterpriseProxiesSecurityGroupGeneral = TalleRex.Core.WebPortal.Dto.Organizations.Organization.OrganizationSecurityGroupUi;
using OrgMapper = TalleRex.Core.WebPortal.Server.Mapper.WebMapper;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// The class-level Authorize attribute requires an authenticated caller for every action here.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class OrganizationSharedController(IProxyProvider proxies,
                                              AuthorizedUserProvider authorizedUser,
                                              IStringLocalizer<OrganizationSharedController> localize,
                                              CacheService cacheService,
                                              PackageContextService packageContextService,
                                              PeerRoleService peerRoleService) : ControllerBaseExt(proxies, authorizedUser), IOrganizationSharedController
    {
        private readonly IStringLocalizer<OrganizationSharedController> _localize = localize;

        /// <summary>
        /// Shared in-memory cache; entries written here are keyed by a fixed prefix plus the
        /// organization item id, so different organizations never share an entry.
        /// </summary>
        private readonly CacheService _cacheService = cacheService;

        private readonly AuthorizedUserProvider _authorizedUser = authorizedUser;

        /// <summary>
        /// Supplies the statistics returned by GetCachedOrganizationStatistics instead of a live
        /// backend call.
        /// </summary>
        private readonly PackageContextService _packageContextService = packageContextService;

        private readonly PeerRoleService _peerRoleService = peerRoleService;

        [HttpPost]
        public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsCashed(int orgItemId)
        {
            // Only business errors carrying an access-denied code are caught, and the caller then
            // gets an empty settings object instead of an error; any other exception propagates.
            try
            {
                // The entry expires 30 seconds after it is created, however often it is read.
                // Updates made through UpdateOrganizationO365Settings do not remove
                // this entry.
                var settings = await _cacheService.GetOrCreateAsync(
                    $"OrganizationO365Settings_{orgItemId}",
                    async () => await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId),
                    new Microsoft.Extensions.Caching.Memory.MemoryCacheEntryOptions
                    {
                        AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(30)
                    });

                return OrgMapper.ToOrganizationO365SettingsUi(settings);
            }
            catch (BusinessErrorException ex) when (BusinessErrorCodes.HasAnyAccessDeniedCode(ex))
            {
                return new OrganizationO365SettingsUi();
            }
        }

        /// <summary>
        /// Tenant ID cached under its own key, with a 30-second sliding expiration.
        /// </summary>
        [HttpPost]
        public async Task<Guid?> GetOrganizationO365TenantIdCashed(int orgItemId)
        {
            // The key differs from the settings key, so the tenant id and the full settings expire
            // on their own schedules, and with a sliding expiration each read within 30 seconds
            // extends the entry. There is no access-denied handling here, so such errors reach the
            // caller.
            var tenantId = await _cacheService.GetOrCreateAsync(
                $"OrganizationO365Settings_TenantId_{orgItemId}",
                async () => await Proxies.Organizations.GetOrganizationO365TenantIdAsync(orgItemId),
                new Microsoft.Extensions.Caching.Memory.MemoryCacheEntryOptions
                {
                    SlidingExpiration = TimeSpan.FromSeconds(30)
                });

            return tenantId;
        }

        [HttpPost]
        public async Task<OrganizationO365SettingsUi> GetOrganizationO365Settings(int orgItemId)
        {
            // Calls the backend on every request and neither reads nor refreshes the 30-second
            // cached entry used by GetOrganizationO365SettingsCashed.
            return OrgMapper.ToOrganizationO365SettingsUi(await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId));
        }

        [HttpPost]
        public async Task<Guid?> GetOrganizationO365TenantId(int orgItemId)
        {
            return await Proxies.Organizations.GetOrganizationO365TenantIdAsync(orgItemId);
        }

        [HttpPost]
        public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsWithoutCache(int orgItemId)
        {
            return OrgMapper.ToOrganizationO365SettingsUi(
                await Proxies.Organizations.GetOrganizationO365SettingsWithoutCacheAsync(orgItemId));
        }

        [HttpPost]
        public async Task UpdateOrganizationO365Settings(int orgItemId, OrganizationO365SettingsUi settings)
        {
            // Starts from a fresh, uncached copy of the stored settings so that every field not
            // copied below is written back with its current stored value rather than a stale one.
            var proxiesSettings = await Proxies.Organizations.GetOrganizationO365SettingsWithoutCacheAsync(orgItemId);
            // Only these five flags are taken from the caller's object; any other values it
            // carries are ignored.
            proxiesSettings.FullQuotaSubscription = settings.FullQuotaSubscription;
            proxiesSettings.AADUsersImportPending = settings.AADUsersImportPending;
            proxiesSettings.ChangingAzureSubscriptionFriendlyNameInProgress = settings.ChangingAzureSubscriptionFriendlyNameInProgress;
            proxiesSettings.InstallTelrivanForAllUsers = settings.InstallTelrivanForAllUsers;
            proxiesSettings.ConsentTelrivanAppForAllUsers = settings.ConsentTelrivanAppForAllUsers;
            // The whole settings object is sent back, including the fields left unchanged above.
            await Proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, proxiesSettings);
        }

        [HttpPost]
        public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int orgItemId)
        {
            return OrgMapper.ToOrganizationStatisticsUi(await Proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId));
        }

        [HttpPost]
        public async Task<OrganizationStatisticsUi> GetCachedOrganizationStatistics(int orgItemId)
        {
            // Statistics come from PackageContextService rather than from a direct backend query,
            // unlike GetOrganizationStatisticsByOrganization.
            return OrgMapper.ToOrganizationStatisticsUi(await _packageContextService.GetCachedOrgStatistics(orgItemId));
        }

        [HttpPost]
        public async Task<OrganizationStatisticsUi> GetExchangeStatisticsByOrganization(int orgItemId)
        {
            // Exchange statistics are mapped with the same converter as organization statistics,
            // so both share one UI shape.
            return OrgMapper.ToOrganizationStatisticsUi(await Proxies.ExchangeServer.GetOrganizationStatisticsByOrganizationAsync(orgItemId));
        }

        [HttpPost]
        public async Task<string> GetO365DefaultDomainName(int orgItemId)
        {
            var o365Domain = await Proxies.MicrosoftOnline.GetO365DefaultDomainAsync(orgItemId);
            // Returns null when the backend reports no default O365 domain.
            return o365Domain?.Name;
        }

        [HttpPost]
        public async Task<string> GetOrganizationOnMicrosoftComDomain(int orgItemId)
        {
            var domain = await Proxies.Organizations.GetOrganizationOnMicrosoftComDomainAsync(orgItemId);
            return domain?.DomainName;
        }

        [HttpPost]
        public async Task<ServiceLevelUi[]> GetSupportServiceLevels()
        {
            return OrgMapper.ToArray(await Proxies.Organizations.GetSupportServiceLevelsAsync(), OrgMapper.ToServiceLevelUi);
        }

        [HttpPost]
        public async Task<OrganizationLocationUi[]> GetOrganizationLocationsFromDb(int orgItemId)
        {
            var locations = await Proxies.Organizations.GetOrganizationLocationsFromDbAsync(orgItemId, true);
            // A null location list from the backend stays null rather than becoming an empty
            // array.
            return locations != null ? OrgMapper.ToArray(locations, OrgMapper.ToOrganizationLocationUi) : null;
        }

        [HttpPost]
        public async Task<bool> IsServiceLevelRequired(int packageId, int orgItemId)
        {
            var packageContext = await Proxies.Packages.GetPackageContextAsync(packageId, false);
            // The name check is an exact, case-sensitive match against "Service Levels".
            var isServiceLevelsEnabled = packageContext.GroupsArray.ToList().Exists(g => g.GroupName == "Service Levels");
            // Both backend calls run before the result is combined, so the second call is made
            // even when the package lacks the group.
            var isServiceLevelRequired = await Proxies.Organizations.CheckIsServiceLevelRequiredAsync(orgItemId);
            // True only when the package enables service levels and the backend also reports them
            // as required for the organization.
            return isServiceLevelsEnabled && isServiceLevelRequired;
        }

        [HttpPost]
        public async Task<O365UserLicenseUi[]> GrtOrganizationLicenses(int orgItemId)
        {
            return OrgMapper.ToArray(await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, 0, false, false),
                OrgMapper.ToO365UserLicenseUi);
        }

        [HttpPost]
        public async Task<ServiceLevelUi[]> GetOrganizationServiceLevels(int orgItemId)
        {
            // Keeps only levels for which the organization has a nonzero quota that is unlimited
            // or not yet used up; see CheckServiceLevelQuota.
            var orgStatistics = await Proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
            var levels = await Proxies.Organizations.GetSupportServiceLevelsAsync();

            return OrgMapper.ToArray(levels
                .Where(s => CheckServiceLevelQuota(s, orgStatistics.ServiceLevels, false))
                .ToArray(), OrgMapper.ToServiceLevelUi);
        }

        [HttpPost]
        public async Task<ServiceLevelUi[]> GetOrganizationServiceLevelsAll(int orgItemId)
        {
            // Same as GetOrganizationServiceLevels except that levels whose quota is fully used
            // are also kept, so only levels with no quota or a zero quota are dropped.
            var orgStatistics = await Proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
            var levels = await Proxies.Organizations.GetSupportServiceLevelsAsync();

            return OrgMapper.ToArray(levels
                .Where(s => CheckServiceLevelQuota(s, orgStatistics.ServiceLevels, true))
                .ToArray(), OrgMapper.ToServiceLevelUi);
        }

        [HttpPost]
        public async Task<OrgUi[]> GetOrgsByUserId(int? userId)
        {
            // With no id given, the effective signed-in user is used; if that also yields no id,
            // the request fails with UnauthorizedAccessException.
            if (!userId.HasValue)
            {
                var user = await AuthorizedUser.GetEffectiveUserOrNull();
                userId = user?.UserId;
            }
            if (!userId.HasValue)
            {
                throw new UnauthorizedAccessException();
            }

            var cachedOrg = await Proxies.Organizations.GetAllOrganizationsByUserIdAsync(userId.Value);
            return OrgMapper.ToArray(cachedOrg, OrgMapper.ToOrgUi);
        }

        [HttpPost]
        public async Task<OrgUi> GetOrgByItemId(int ortItemId)
        {
            var org = await Proxies.Organizations.GetOrganizationAsync(ortItemId);
            return OrgMapper.ToOrgUi(org);
        }

        [HttpPost]
        public async Task<OrgUi[]> GetOrgsShortByUserId(int? userId)
        {
            // Resolves the user and maps organizations the same way as GetOrgsByUserId.
            if (!userId.HasValue)
            {
                var user = await AuthorizedUser.GetEffectiveUserOrNull();
                userId = user?.UserId;
            }
            if (!userId.HasValue)
            {
                throw new UnauthorizedAccessException();
            }

            var organizations = await Proxies.Organizations.GetAllOrganizationsByUserIdAsync(userId.Value);

            return OrgMapper.ToArray(organizations, OrgMapper.ToOrgUi);
        }

        [HttpPost]
        public async Task<OrgEntitiesUi[]> GetAllOrgUsers(int[] orgItemIds)
        {
            // The id array is forwarded unchanged, with no local checks for empty or duplicate
            // ids.
            var orgUsers = await Proxies.Organizations.GetAllOrgUsersAsync(orgItemIds);

            return OrgMapper.ToArray(orgUsers, OrgMapper.ToOrgEntitiesUi);
        }

        [HttpPost]
        public async Task<ExchangeAccountUi[]> GetAllOrganizationAccounts(int orgItemId)
        {
            return OrgMapper.ToArray(await Proxies.Organizations.GetAllOrganizationAccountsAsync(orgItemId), OrgMapper.ToExchangeAccountUi);
        }

        [HttpPost]
        public async Task<ExchangeAccountRow[]> SearchOrganizationAccountsWithFoldersPermissions(
            OrganizationAccountsFilter filter)
        {
            // Filter values are forwarded one-to-one; this differs from SearchOrganizationAccounts
            // only in the backend method called.
            return OrgMapper.ToArray(await Proxies.Organizations.SearchOrganizationAccountsWithFoldersPermissionsAsync(
                filter.ItemId, filter.FilterColumn, filter.FilterValue, filter.OrderBy, filter.IncludeOnlySecurityGroups), OrgMapper.ToExchangeAccountRow);
        }

        [HttpPost]
        public async Task<ExchangeAccountRow[]> SearchOrganizationAccounts(
            OrganizationAccountsFilter filter)
        {
            return OrgMapper.ToArray(await Proxies.Organizations.SearchOrganizationAccountsAsync(
                filter.ItemId, filter.FilterColumn, filter.FilterValue, filter.OrderBy, filter.IncludeOnlySecurityGroups), OrgMapper.ToExchangeAccountRow);
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int locationId)
        {
            // Zero or negative ids return an empty location object without calling the backend.
            if (locationId > 0)
            {
                return OrgMapper.ToOrganizationLocationUi(await Proxies.Organizations.GetOrganizationLocationFastAsync(locationId));
            }
            return new OrganizationLocationUi();
        }

        [HttpPost]
        public async Task<OrganizationLocationUi> GetDefaultOrganizationLocationByUserId(int userId)
        {
            return OrgMapper.ToOrganizationLocationUi(await Proxies.Organizations.GetDefaultLocationByUserIdAsync(userId));
        }

        /// <summary>
        /// Decides whether a service level is offered from the organization's quota list. Quotas
        /// are matched by name after "ServiceLevel." is removed, so "ServiceLevel.Gold" matches
        /// level "Gold". With allocated 5 and used 3 the level is kept; with allocated 5 and used 5
        /// it is kept only when withExhausted is true.
        /// </summary>
        private static bool CheckServiceLevelQuota(TalleRex.EnterpriseServer.Base.HostedSolution.ServiceLevel serviceLevel,
            List<QuotaValueInfo> quotas, bool withExhausted)
        {
            // Replace removes every occurrence of the prefix, not just a leading one, and when
            // several quotas match, the first in list order wins.
            var quota = quotas.FirstOrDefault(q => q.QuotaName.Replace("ServiceLevel.", "") == serviceLevel.LevelName);

            // A missing quota or an allocation of zero means the level is not available to the
            // organization.
            if (quota == null || quota.QuotaAllocatedValue == 0)
            {
                return false;
            }
            // An allocation of -1 is treated as unlimited, so the level is offered whatever the
            // usage.
            if (quota.QuotaAllocatedValue == -1)
            {
                return true;
            }
            return withExhausted || quota.QuotaAllocatedValue > quota.QuotaUsedValue;
        }

        [HttpPost]
        public async Task<OrganizationUserUi> GetUserGeneralSettings(int orgItemId, int accountId)
        {
            return OrgMapper.ToOrganizationUserUi(await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId));
        }

        [HttpPost]
        public async Task<PasswordPolicy> GetOrganizationPasswordPolicy(int? orgItemId)
        {
            // A missing organization id is sent to the backend as 0.
            return OrgMapper.ToPasswordPolicy(await Proxies.Organizations.GetOrganizationPasswordSettingsAsync(orgItemId ?? 0));
        }

        [HttpPost]
        public async Task<EmailSignatureUi[]> GetOrganizationEmailSignatures(int orgItemId, int? accountId)
        {
            var signatures = await Proxies.Organizations.GetOrganizationEmailSignaturesAsync(orgItemId);
            // Organization signatures come first and personal ones are appended after them when an
            // account id is given; duplicates are not removed.
            var list = new List<EmailSignature>(signatures);
            if (accountId.HasValue)
            {
                var personal = await Proxies.Organizations.GetPersonalEmailSignaturesAsync(orgItemId, accountId.Value);
                list.AddRange(personal);
            }
            return OrgMapper.ToArray(list.ToArray(), OrgMapper.ToEmailSignatureUi);
        }

        [HttpPost]
        public async Task<OrganisationIconInfoUi> GetOrganizationO365IconInfo(int orgItemId, int accountId, bool isO365User, bool isPasswordSynced,
            bool isO365Cracked, bool isAzureAdmin = false)
        {
            // Non-O365 users get this object as constructed, with no type or tooltips set.
            var iconInfo = new OrganisationIconInfoUi();
            if (isO365User)
            {
                var licenses = await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);
                var tooltipTitles = new List<string>();
                // Without licenses the type is left unchanged and only a generic Office 365
                // tooltip is shown.
                if (licenses.Any())
                {
                    iconInfo.Type = OrganisationIconType.Office365;
                    // Each tooltip is the license name, with " External:" in front for external
                    // licenses and a commerce label from O365Offer after it.
                    tooltipTitles.AddRange(licenses.Select(x => (x.IsExternal ? " External:" : "") + x.Name + O365Offer.GetNewCommerceTextLabel(x.OfferId)));
                }
                else
                {
                    tooltipTitles.Add(_localize["Mos.o365.Office365"]);
                }

                // The checks below run in order and each later match overwrites Type, so the
                // priority is Azure admin, then cracked, then password warning, then Office 365.
                // With all flags set and licenses present, Type is AzureAdmin and the tooltips are
                // "Azure Admin User" followed by the user-not-found message.
                if (!isPasswordSynced)
                {
                    iconInfo.Type = OrganisationIconType.WarningSyncState;
                    tooltipTitles.Add(_localize["Mos.o365.PasswordNotSet"]);
                }

                if (isO365Cracked)
                {
                    iconInfo.Type = OrganisationIconType.CrackedSyncState;
                    // The cracked state replaces every earlier tooltip, licenses and password
                    // warning included, with a single message.
                    tooltipTitles = [_localize["Mos.o365.UserNotExistsOnOffice365"]];
                }

                if (isAzureAdmin)
                {
                    iconInfo.Type = OrganisationIconType.AzureAdmin;
                    // Inserted at the front so the admin label comes before whatever tooltips
                    // remain.
                    tooltipTitles.Insert(0, "Azure Admin User");
                }

                iconInfo.TooltipTitles = tooltipTitles.ToArray();
            }
            return iconInfo;
        }

        [HttpPost]
        public async Task<EnterpriseProxiesSecurityGroupGeneral> GetSecurityGroupGeneralSettings(int orgItemId, int accountId)
        {
            var data = OrgMapper.ToOrganizationSecurityGroupUi(await Proxies.Organizations.GetSecurityGroupGeneralSettingsAsync(orgItemId, accountId));
            // Members are sorted by display name for display; a null member list stays null.
            data.MembersAccounts = data.MembersAccounts?
                .OrderBy(x => x.DisplayName)
                .ToArray();
            return data;
        }

        [HttpPost]
        public async Task RepairOrganizationsPasswordSettings()
        {
            // Warnings returned by the repair are reported as an ApiException that lists them
            // joined by "; ".
            try
            {
                var warnings = await Proxies.Organizations.RepairOrganizationsPasswordSettingsAsync();
                if (warnings.Length != 0)
                {
                    throw new ApiException(string.Format(LocalizationHelper.Localize(this, "Warning.REPAIR_PASSWORD_POLICY"), string.Join("; ", warnings)));
                }
            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with a localized repair error, keeping the original
                // exception as inner.
                throw new ApiException(LocalizationHelper.Localize(this, "Error.REPAIR_PASSWORD_POLICY"), ex);
            }
        }

        [HttpPost]
        public async Task<SetupInstructionsUi> GetSetupInstructions(int orgItemId, int accountId)
        {
            // The recipient defaults to an empty string when the account or its external email is
            // missing.
            var account = await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);
            // The body never comes from a thrown exception here, because the helper turns failures
            // into text.
            var body = await GetOrganizationUserSummaryLetter(orgItemId, accountId);

            return new SetupInstructionsUi
            {
                To = account?.ExternalEmail ?? string.Empty,
                Body = body
            };
        }

        [HttpPost]
        public async Task SendSetupInstructions(int orgItemId, int accountId, string to, string cc)
        {
            try
            {
                // Both addresses are trimmed before sending, and an error result from the backend
                // is converted into an ApiException.
                var result = await Proxies.Organizations.SendOrganizationUserSummuryLetterAsync(orgItemId, accountId, false, to.Trim(), cc.Trim());

                if (ApiExceptionHelper.IsError(result))
                    throw ApiExceptionHelper.CreateApiException(result);
            }
            catch (ApiException)
            {
                throw;

            }
            catch (Exception ex)
            {
                throw new ApiException(LocalizationHelper.Localize(this, "Error.SEND_SETUP_INSTRUCTIONS"), ex);
            }
        }

        /// <summary>
        /// Fetches the setup letter without letting errors escape: an exception's full text becomes
        /// the letter, and a null or empty letter is replaced by the localized not-set-up text.
        /// </summary>
        private async Task<string> GetOrganizationUserSummaryLetter(int orgItemId, int accountId)
        {
            string summaryLetter;
            try
            {
                var summuryLetter = await Proxies.Organizations.GetOrganizationUserSummuryLetterAsync(orgItemId, accountId, false, false, false);
                summaryLetter = summuryLetter?.Letter;
            }
            catch (Exception ex)
            {
                summaryLetter = ex.ToString();
            }
            if (string.IsNullOrEmpty(summaryLetter))
            {
                summaryLetter = LocalizationHelper.Localize(this, "NotSetup.Text");
            }
            return summaryLetter;
        }

        [HttpPost]
        public async Task<ExchangeAccountRow[]> GetOrganizationGlobalAdministratorUsers(int itemId)
        {
            var users = await Proxies.Organizations.GetOrganizationGlobalAdministratorUsersAsync(itemId);

            return OrgMapper.ToArray(users, OrgMapper.ToExchangeAccountRow);
        }

        [HttpPost]
        public async Task<OrgUi[]> GetOrganizationsDevices()
        {
            return OrgMapper.ToArray(await Proxies.Organizations.GetOrganizationsDevicesAsync(), OrgMapper.ToOrgUi);
        }

        [HttpPost]
        public async Task<ServiceLevelUi> GetSupportServiceLevel(int levelId)
        {
            return OrgMapper.ToServiceLevelUi(await Proxies.Organizations.GetSupportServiceLevelAsync(levelId));
        }

        [HttpPost]
        public async Task SetLocationForMultipleAccounts(int[] accountIds, int location, int orgItemId)
        {
            var user = await _authorizedUser.GetUser();
            // The current user's id is passed with the accounts and the target location.
            await Proxies.Organizations.SetLocationForMultipleAccountsBackgroundAsync(orgItemId, accountIds, location, user.UserId);
        }

        /// <summary>
        /// Returns one organization id for a package, preferring a row flagged as default. Rows
        /// come from the second table of the paged result with an unbounded page size; rows whose
        /// IsDefault is not a true boolean sort after default ones, and because OrderBy is stable
        /// the backend order is otherwise kept. Returns null when the package id is null or there
        /// are no rows.
        /// </summary>
        public async Task<int?> GetOrganizationIdByPackageId(int? packageId)
        {
            if (packageId != null)
            {
                var data = await Proxies.Organizations.GetRawOrganizationsPagedAsync(packageId.Value, false, "ItemName", "%", "ItemName", -1, Int32.MaxValue);
                return data.Tables[1].Rows.Cast<DataRow>().OrderBy(row => row["IsDefault"] is bool @default && @default ? 0 : 1).Select(row => (int?)row["ItemID"]).FirstOrDefault();
            }
            return null;
        }

        [HttpPost]
        public async Task<int> GetOrganizationCustomerId(int orgItemId)
        {
            var org = await Proxies.Organizations.GetOrganizationAsync(orgItemId);
            // Returns the organization's owning user id, which this action reports as the customer
            // id.
            return org.UserId;
        }

        [HttpPost]
        public async Task<OrganizationUi> GetOrganization(int orgItemId)
        {
            var org = await Proxies.Organizations.GetOrganizationAsync(orgItemId);
            var orgU = OrgMapper.ToOrganizationUi(org);
            return orgU;
        }

        [HttpPost]
        public async Task<List<OrganizationO365ShortInfoUi>> GetPackageO365Organizations(int packageId)
        {
            List<OrganizationO365ShortInfoUi> organizations = [];
            // Settings are read one organization at a time, so a package with N organizations
            // costs N further backend calls made in sequence.
            var organizationsIds = await Proxies.Organizations.GetOrganizationsAsync(packageId, true);
            foreach (var item in organizationsIds)
            {
                var orgO365Settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(item.Id);
                // An organization is listed only when it has settings with a tenant id and a
                // non-empty name.
                if (orgO365Settings != null && orgO365Settings.TenantId.HasValue && !string.IsNullOrEmpty(item.Name))
                {
                    organizations.Add(new OrganizationO365ShortInfoUi
                    {
                        OrganizationId = item.Id,
                        OrganizationName = item.Name
                    });
                }
            }
            return organizations;
        }

        [HttpPost]
        public async Task<O365OneDriveInfoRow[]> GetO365OneDriveInfo(O365OneDriveInfoFilter filter)
        {
            // Asks for every row from offset 0 with a page size of int.MaxValue, then filters
            // locally.
            var users = await Proxies.Organizations
                .GetOrganizationUsersPagedWithOneDriveInfoAndItemsNumberAsync(filter.ItemId, filter.FilterColumn,
                    filter.FilterValue, filter.OrderBy, 0,
                    int.MaxValue, filter.OrganizationLocationId);
            // Only O365 accounts with OneDrive details are kept, and just their OneDrive info
            // objects are mapped.
            return OrgMapper.ToArray(users.PageUsers
                    .Where(u => u.IsO365Account && u.O365OneDriveInfo != null)
                    .Select(x => x.O365OneDriveInfo),
                OrgMapper.ToO365OneDriveInfoRow);
        }

        [HttpPost]
        public async Task<string[]> GetUserADPropertyValues(int orgItemId, string propertyName)
        {
            // The property name is forwarded unchanged and the backend result is returned as is,
            // including null.
            var result = await Proxies.Organizations.GetPropertyValuesForAllUsersInOrganizationAsync(orgItemId, propertyName);
            return result;
        }

        [HttpPost]
        public async Task<string[]> GetDepartmentsFromUserRoles(int orgItemId)
        {
            // A null result from the backend becomes an empty array, so callers always get an
            // array.
            return await Proxies.Organizations.GetDepartmentsFromUserRolesAsync(orgItemId) ?? [];
        }

        [HttpPost]
        public async Task<string[]> GetJobTitlesFromUserRoles(int orgItemId)
        {
            // As with departments, a null backend result is returned as an empty array.
            return await Proxies.Organizations.GetJobTitlesFromUserRolesAsync(orgItemId) ?? [];
        }
    }
}
