/*
 * Serves package statistics to the portal: quota lists, a nested-package summary and a check for
 * an Exchange consumer quota. Quota lists come from PackageQuotasService and are mapped to UI
 * types, while the context check uses the cached package context. The summary combines two server
 * calls. One gives total and per-status package counts, and a second, paged call is made for each
 * customer status to list sample customer names for a tooltip.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;
using System.Data;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
    [Route("api/Account/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class PackageStatisticsController : ControllerBaseExt, IPackageStatisticsController
    {
        private readonly PackageContextService _packageContext;
        private readonly PackageQuotasService _packageQuotasService;

        /// <summary>
        /// Caps how many nested packages are requested per status for the tooltip list.
        /// </summary>
        private const int MaxCustomersInChipTooltip = 30;

        public PackageStatisticsController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            PackageContextService packageContext,
            PackageQuotasService packageQuotasService)
            : base(proxies, authorizedUser)
        {
            _packageContext = packageContext;
            _packageQuotasService = packageQuotasService;
        }

        [HttpPost]
        public async Task<bool> HasExch17IsConsumerQuota(int packageId)
        {
            var packageContext = await _packageContext.GetCachedPackageContext(packageId);
            return packageContext.HasQuota("Exchange2007.IsConsumer");
        }

        [HttpPost]
        public async Task<List<int>> GetOrtItemIds(int packageId)
        {
            // Builds "Namespace.Organization, AssemblyName" so the server can match items stored
            // under that type name.
            var typeName = typeof(Organization).FullName + ", " + typeof(Organization).Assembly.GetName().Name;
            var packageItems = await Proxies.Packages.GetRawPackageItemsByTypeAsync(packageId, typeName, true);

            return packageItems.Tables[0].AsEnumerable().Select(r => r.Field<int>("ItemId")).ToList();
        }

        #region Package Statistics
        [HttpPost]
        public async Task<List<QuotaValueInfoUi>> GetQuotas(int packageId)
        {
            var result = await _packageQuotasService.GetBriefQuotas(packageId);
            var resultUi = result.ToList(WebMapper.ToQuotaValueInfoUi);

            return resultUi;
        }

        [HttpPost]
        public async Task<List<QuotaValueInfoUi>> GetOffice365OffersQuotas(OrganizationO365SettingsUi[] settings, int packageId)
        {
            var result = await _packageQuotasService.GetOffice365OffersQuotas(settings, packageId);
            var resultUi = result.ToList(WebMapper.ToQuotaValueInfoUi);

            return resultUi;
        }

        [HttpPost]
        public async Task<PackageNestedSummaryUi> GetPackageNestedSummary(int packageId)
        {
            var list = await Proxies.Packages.GetNestedPackagesSummaryAsync(packageId);
            var result = new PackageNestedSummaryUi();

            // Table 0 holds a single row with the total count; table 1 holds one row per status.
            // ToDictionary throws if a status appears twice.
            result.All = (int)list.Tables[0].Rows[0]["PackagesNumber"];
            result.ByStatus = list.Tables[1].Rows.Cast<DataRow>().ToDictionary(row => (PackageStatusUi)(int)row["StatusID"], row => (int)row["PackagesNumber"]);

            // Only Active and Suspended get customer names; a status that is missing or has a
            // count of 0 is skipped, saving a server call.
            var statusesWithCustomers = new[] { PackageStatusUi.Active, PackageStatusUi.Suspended };
            foreach (var status in statusesWithCustomers)
            {
                if (result.ByStatus.TryGetValue(status, out var count) && count != 0)
                {
                    // Requests at most 30 nested packages with the given status and reads their
                    // names from table 1 of the result.
                    var filteredList = await Proxies.Packages.GetNestedPackagesPagedAsync(
                        packageId, string.Empty, string.Empty, (int)status, 0, 0, string.Empty, 0,
                        MaxCustomersInChipTooltip);
                    result.CustomersByStatus[status] = filteredList.Tables[1].Rows.Cast<DataRow>()
                        .Select(row => FormatCustomerName(row["Username"] as string, row["FullName"] as string))
                        .Distinct()
                        .ToList();
                }
            }

            return result;
        }

        /// <summary>
        /// Appends the trimmed full name in brackets when it has text, else returns the username
        /// alone. For example, ("user1", " Full Name ") gives "user1 (Full Name)", ("user1", "  ")
        /// gives "user1", and (null, null) gives "".
        /// </summary>
        private static string FormatCustomerName(string username, string fullName)
        {
            var trimmedFullName = fullName?.Trim();
            return string.IsNullOrEmpty(trimmedFullName)
                ? username ?? string.Empty
                : $"{username} ({trimmedFullName})";
        }
        #endregion

        #region Service Levels
        [HttpPost]
        public async Task<List<QuotaValueInfoUi>> GetServiceLevelQuotas(int packageId)
        {
            var result = await _packageQuotasService.GetServiceLevelQuotas(packageId);
            var resultUi = result.ToList(WebMapper.ToQuotaValueInfoUi);

            return resultUi;
        }
        #endregion
    }
}
