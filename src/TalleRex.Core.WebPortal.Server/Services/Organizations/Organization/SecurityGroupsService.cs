/*
 * Backs the security group screens of a hosted organization by passing each operation to the proxy
 * services and reshaping the results for the UI. Listing turns the filter into a LIKE-style
 * pattern and the page index into a row offset. Membership edits work out a diff between current
 * and requested accounts. Package context from GetCachedPackageContext decides whether locations,
 * distribution lists and security-group quotas apply. A general-settings update reads the stored
 * group first, writes the new values, then syncs or unsyncs the group with Microsoft 365 depending
 * on the model flag.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public class SecurityGroupsService(IProxyProvider proxyProvider, PackageContextService packageContextService) : IScopedService
    {
        private readonly IProxyProvider _proxyProvider = proxyProvider;
        private readonly PackageContextService _packageContextService = packageContextService;

        /// <summary>
        /// The filter object is changed in place, so passing the same instance twice wraps the
        /// value twice, for example "x" becomes "%%x%%". The start row is PageIndex times PageSize,
        /// so page 2 of size 20 starts at row 40. A null OrderBy stays null, and any other value is
        /// upper-cased with the invariant culture.
        /// </summary>
        public async Task<TablePagedDataUi<ExchangeAccountUi>> GetSecurityGroups(SecurityGroupsTableFilter filter)
        {
            // A null or empty filter value is passed on unchanged instead of becoming "%%".
            if (!string.IsNullOrEmpty(filter.FilterValue))
            {
                filter.FilterValue = $"%{filter.FilterValue}%";
            }
            var securityGroups = await _proxyProvider.Organizations.GetOrganizationSecurityGroupsPagedAsync(
                filter.OrgItemId, filter.FilterColumn, filter.FilterValue,
                filter.OrderBy?.ToUpper(System.Globalization.CultureInfo.InvariantCulture), filter.PageIndex * filter.PageSize, filter.PageSize, filter.Location);

            return new TablePagedDataUi<ExchangeAccountUi>
            {
                Total = securityGroups.RecordsCount,
                Data = [.. WebMapper.ToArray(securityGroups.PageItems, WebMapper.ToExchangeAccountUi)]
            };
        }

        public async Task DeleteSecurityGroup(int orgItemId, int securityGroupId)
        {
            await _proxyProvider.Organizations.DeleteSecurityGroupAsync(orgItemId, securityGroupId);
        }

        public async Task SyncGroup(int orgItemId, int accountId)
        {
            // Syncs with empty member and guest arrays, and the returned result is discarded.
            await _proxyProvider.MicrosoftOnline.SyncGroupWithO365Async(orgItemId, accountId, [], []);
        }

        public async Task UnsyncGroup(int orgItemId, int accountId)
        {
            await _proxyProvider.MicrosoftOnline.UnSyncGroupWithO365Async(orgItemId, accountId);
        }

        public async Task<bool> LocationsAvailable(int packageId)
        {
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
            // Only the presence of the quota key counts, not its value, so a quota of zero still
            // reports locations as available.
            return packageContext.Quotas.TryGetValue("HostedSolution.Locations", out _);
        }

        public async Task CleanReportsDirectory(int packageId, string fileName)
        {
            var reportPath = $@"\Reports\{fileName}";
            // The slice keeps the text up to and including the first "Reports", compared
            // case-insensitively. The prefix always holds it at index 1, so the file name is
            // dropped and the path is always "\Reports", for example "a.xlsx" gives "\Reports".
            reportPath = reportPath[..(reportPath.IndexOf(@"Reports", StringComparison.InvariantCultureIgnoreCase) + @"Reports".Length)];
            await _proxyProvider.Files.CleanDirectoryAsync(packageId, reportPath, true);
        }

        /// <summary>
        /// The file name comes from the organization id, so org 15 gives
        /// "SecurityGroupReport15.xlsx".
        /// </summary>
        public async Task<SecurityGroupsReport> GetSecurityGroupsReport(int orgItemId)
        {
            var securityGroupsReport = new SecurityGroupsReport()
            {
                FileName = $@"SecurityGroupReport{orgItemId}.xlsx",
                Content = await _proxyProvider.Organizations.GenerateSecurityGroupReportAsync(orgItemId)
            };

            return securityGroupsReport;
        }

        /// <summary>
        /// Setup counts as complete only when both a tenant id and a client id are stored. Quota
        /// availability is computed separately from the organization statistics.
        /// </summary>
        public async Task<SecurityGroupAzureUi> InitializeO365(int orgItemId, int packageId)
        {
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
            var settings = await _proxyProvider.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            var securityGroupAzure = new SecurityGroupAzureUi()
            {
                IsMosEnabled = packageContext.Groups.ContainsKey("MicrosoftOnlineServices"),
                IsO365Setup = settings.TenantId.HasValue && !string.IsNullOrEmpty(settings.TenantApplicationClientId),
                QuotaAvailable = await IsO365GroupsQuotaAvailable(orgItemId)
            };

            return securityGroupAzure;
        }

        /// <summary>
        /// If syncing is requested and fails, the group created on the first call stays in place
        /// and only false is returned.
        /// </summary>
        public async Task<bool> CreateSecurityGroup(int orgItemId, SecurityGroupAzureUi model)
        {
            var sgId = await _proxyProvider.Organizations.CreateSecurityGroupAsync(orgItemId, model.DisplayName);
            if (!model.AzureSync)
            {
                return true;
            }
            var result = await _proxyProvider.MicrosoftOnline.SyncGroupWithO365Async(orgItemId, sgId, [], []);

            return result.IsSuccess;
        }
        /// <summary>
        /// Settings are read before the write so that SyncSecurityGroup compares the model against
        /// the previous membership. A null member list yields three empty arrays.
        /// </summary>
        public async Task UpdateSecurityGroupGeneralSettings(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model)
        {
            var settings = await _proxyProvider.Organizations.GetSecurityGroupGeneralSettingsAsync(orgItemId, securityGroupId);
            // Guests are left out of the identity list and are instead mapped to ExchangeAccount
            // objects for the sync step.
            var memberAccountIdentities = model.MembersAccounts?
                .Where(m => m.AccountType != ExchangeAccountType.Guest)
                .Select(m => m.AccountName)
                .ToArray()
                ?? [];
            // Only non-guests with a non-empty principal name are kept. This array is passed to
            // the sync as its identity override.
            var memberUpns = model.MembersAccounts?
                .Where(m => m.AccountType != ExchangeAccountType.Guest && !string.IsNullOrEmpty(m.UserPrincipalName))
                .Select(m => m.UserPrincipalName)
                .ToArray()
                ?? [];
            var guestAccounts = model.MembersAccounts?
                .Where(m => m.AccountType == ExchangeAccountType.Guest)
                .ToArray()
                ?? [];

            var convertedGuestsAccounts = WebMapper.ToArray(guestAccounts, WebMapper.ToExchangeAccount);

            await _proxyProvider.Organizations.SetSecurityGroupGeneralSettingsAsync(orgItemId, securityGroupId, model.DisplayName,
                memberAccountIdentities, model.Notes, model.LocationId);
            await SyncSecurityGroup(orgItemId, securityGroupId, model, convertedGuestsAccounts, settings, memberUpns);
        }

        /// <summary>
        /// Results from both queries are concatenated, the given id is passed as the member to look
        /// up, and each query runs only when its feature is enabled. When neither is enabled, the
        /// result is empty.
        /// </summary>
        public async Task<ExchangeAccountUi[]> GetSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId)
        {
            var result = new List<ExchangeAccountUi>();
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

            if (DistributionListsEnabled(packageContext))
            {
                var member = await _proxyProvider.ExchangeServer.GetDistributionListsByMemberAsync(orgItemId, securityGroupId);
                result.AddRange(WebMapper.ToArray(member, WebMapper.ToExchangeAccountUi));
            }

            if (PackageContextHelper.CheckQuota(packageContext, "HostedSolution.SecurityGroups"))
            {
                var members = await _proxyProvider.Organizations.GetSecurityGroupsByMemberFastAsync(orgItemId, securityGroupId);
                result.AddRange(WebMapper.ToArray(members, WebMapper.ToExchangeAccountUi));
            }
            return [.. result];
        }

        /// <summary>
        /// Accounts are matched by AccountName with the default, case-sensitive comparison. For
        /// example, old {a, b} and new {b, c} removes a and then adds c.
        /// </summary>
        public async Task UpdateSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, ExchangeAccountUi[] accounts)
        {
            var oldAccounts = await GetSecurityGroupAccounts(orgItemId, packageId, securityGroupId);

            var removed = oldAccounts.ExceptBy(accounts.Select(a => a.AccountName), e => e.AccountName);
            // Removal results are not checked, so a failed removal does not stop the update.
            foreach (var acc in removed)
            {
                await _proxyProvider.Organizations.DeleteObjectFromSecurityGroupAsync(orgItemId, securityGroupId, acc.AccountName);
            }
            IEnumerable<ExchangeAccountUi> added = accounts.ExceptBy(oldAccounts.Select(a => a.AccountName), e => e.AccountName);
            // Only the first failing add is kept, so every add is still attempted before one
            // exception is raised for that first error code.
            int? securityGroupError = null;
            foreach (var acc in added)
            {
                var result = await _proxyProvider.Organizations.AddObjectToSecurityGroupAsync(orgItemId, securityGroupId, acc.AccountName);
                if (ApiExceptionHelper.IsError(result) && securityGroupError == null)
                {
                    securityGroupError = result;
                }
            }
            if (securityGroupError is not null)
            {
                ApiExceptionHelper.ThrowApiExceptionIfError(securityGroupError.Value);
            }
        }

        /// <summary>
        /// Both the Exchange group and the distribution-list quota must be present.
        /// </summary>
        private static bool DistributionListsEnabled(TalleRex.EnterpriseServer.Base.Packages.PackageContext packageContext)
        {
            return packageContext.Groups.ContainsKey("Exchange") &&
                   PackageContextHelper.CheckQuota(packageContext, "Exchange2007.DistributionLists");
        }

        private async Task<bool> IsO365GroupsQuotaAvailable(int orgItemId)
        {
            var orgStats = await _proxyProvider.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
            // An allocation of -1 is treated as unlimited and always returns true. Otherwise, for
            // example, 5 allocated and 5 used leaves 0 and returns false, while 3 used returns
            // true.
            if (orgStats.AllocatedO365Groups != -1)
            {
                var availableO365 = orgStats.AllocatedO365Groups - orgStats.O365Groups;
                if (availableO365 <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private async Task SyncSecurityGroup(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model,
            ExchangeAccount[] guestAccounts, OrganizationSecurityGroup settings, string[] memberAccountIdentitiesOverride)
        {
            if (model.IsO365Group)
            {
                // Keeps the stored members whose names differ from every account in the model,
                // that is, members the model no longer lists, compared case-insensitively. A null
                // model list selects none, and any model account with a null name makes the check
                // fail for all.
                var members = settings.MembersAccounts.Where(x => model.MembersAccounts != null && Array.TrueForAll(model.MembersAccounts, z =>
                    z.AccountName != null && !z.AccountName.Equals(x.AccountName, StringComparison.InvariantCultureIgnoreCase)));

                var result = await _proxyProvider.MicrosoftOnline.SyncGroupWithO365Async(orgItemId, securityGroupId,
                    [.. members], guestAccounts, memberAccountIdentitiesOverride);
                if (!result.IsSuccess)
                {
                    // A failed sync is reported as a fixed API error code rather than with the
                    // sync result's own error codes.
                    throw ApiExceptionHelper.CreateApiException(-3114);
                }
            }
            else
            {
                // For a group not flagged as Microsoft 365, the stored account is looked up, and
                // it is unsynced only if it is still marked as a Microsoft 365 account.
                var accountWithUpdate = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, securityGroupId);
                if (accountWithUpdate.IsO365Account && !model.IsO365Group)
                {
                    var result = await _proxyProvider.MicrosoftOnline.UnSyncGroupWithO365Async(orgItemId, securityGroupId);
                    if (!result.IsSuccess)
                    {
                        // All error codes from the unsync result are joined with "; " into the
                        // exception message.
                        throw new ApiException(string.Join("; ", result.ErrorCodes), null);
                    }
                }
            }
        }
    }
}
