/*
 * Serves the Azure dashboard: cost charts, burn rate, per-day usage, consumption reports and lists
 * of organizations for pickers. Most actions pass their arguments to the MicrosoftOnline proxy and
 * then convert the result with WebMapper. Some actions change the data first: they split the
 * subscription list on ';', fill in burn-rate defaults, or pick the price for admin or non-admin
 * views. The consumption download also uses FileManagerService, and the organization lists call
 * the Organizations and Users proxies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.File;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.File;
using TalleRex.Core.WebPortal.Server.Helpers;
using HostedOrganization = TalleRex.Providers.Base.HostedSolution.Organization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure
{

    [Route("api/Organizations/Azure/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class AzureDashboardController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        FileManagerService fileManagerService)
        : ControllerBaseExt(proxies, authorizedUser), IAzureDashboardController
    {
        /// <summary>
        /// Used only by the consumption download action.
        /// </summary>
        private readonly FileManagerService _fileManagerService = fileManagerService;

        [HttpPost]
        public async Task<AzureResourcesDataChartUi> GetAzureCostByResourcesData(int orgItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string subscriptions)
        {
            // Empty segments are dropped, so "a;;b;" yields ["a","b"] and "" (which arrives as null) yields an empty
            // array.
            var result = await Proxies.MicrosoftOnline.GetAzureCostByResourcesDataAsync(orgItemId, billingYear, billingMonth, currentDay, resourceCategory, resourceGroup, isSystemLevelMode, resourceGroups, (subscriptions ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries));
            return WebMapper.ToAzureResourcesDataChartUi(result);
        }

        [HttpPost]
        public async Task<FileInfoForDownload> GetConsumptionReportForDownload(int packageId, int orgItemId, DateTime workDate)
        {
            // The organization is loaded only so its OrganizationId can go into the download's
            // file name.
            var organization = await Proxies.Organizations.GetOrganizationAsync(orgItemId);

            // Only the year and month of workDate pick the report data, while the full date
            // appears in the file name.
            var reportData = await Proxies.MicrosoftOnline.GenerateConsumptionReportDataAsync(orgItemId, packageId, workDate.Year, workDate.Month, false);
            string directory = "Reports";
            // The date part is formatted as zero-padded year-month-day, so two requests in the
            // same month give different names but the same data.
            var fileName = $"ConsumptionReport_{organization.OrganizationId}_{workDate:yyyy-MM-dd}.xlsx";
            // Runs before the response is built and receives the file name, but the report bytes
            // themselves go back in the response and are not written here.
            await _fileManagerService.CleanDirectory(packageId, directory, fileName);

            return new FileInfoForDownload
            {
                Name = fileName,
                Data = reportData
            };
        }

        [HttpPost]
        public async Task<int> GenerateConsumptionReport(int orgItemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo)
        {
            // The authorized user is resolved before the proxy call and passed with the billing
            // range.
            var result = await Proxies.MicrosoftOnline.RunGenerateAggregatedConsumptionReportDataTaskAsync(orgItemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo, await AuthorizedUser.GetUser());
            // A result that ApiExceptionHelper classifies as an error becomes an exception built
            // from that value, so a caller only ever receives a non-error result.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
            return result;
        }

        [HttpPost]
        public async Task<DateTime?> GetAzureUtilizationLastTimeRecords(int orgItemId)
        {
            return await Proxies.MicrosoftOnline.GetAzureUtilizationRecordsLastTimeAsync(orgItemId);
        }

        [HttpPost]
        public async Task<BurnRateDataUi> GetAzureBurnRateData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string subscriptions)
        {
            // Unlike the cost action, this does not replace a null subscriptions string before
            // splitting; empty segments are still dropped.
            var result = await Proxies.MicrosoftOnline.GetAzureBurnRateDataAsync(orgItemId, billingYear, billingMonth, currentDay, isSystemLevelMode, resourceGroups, subscriptions.Split(';', StringSplitOptions.RemoveEmptyEntries));
            // An unset start date (DateTime.MinValue) is replaced with day 1 of the requested
            // billing month, so billingMonth 3 gives the first of March in billingYear.
            if (result.BillingPeriodStartDate == DateTime.MinValue)
            {
                result.BillingPeriodStartDate = new DateTime(billingYear, billingMonth, 1);
            }
            // Currency falls back to "USD" only when the proxy left it null.
            result.Currency ??= "USD";
            return WebMapper.ToBurnRateDataUi(result);
        }

        [HttpPost]
        public async Task<PerDayStackDataUi> GetAzurePerDayPerResourceData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string subscriptions)
        {
            var result = await Proxies.MicrosoftOnline.GetAzurePerDayPerResourceDataAsync(orgItemId, billingYear, billingMonth, currentDay, isAdminReport, resourceGroups, subscriptions.Split(';', StringSplitOptions.RemoveEmptyEntries));
            return WebMapper.ToPerDayStackDataUi(result);
        }

        [HttpPost]
        public async Task<PerDayStackDataUi> GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay)
        {
            var result = await Proxies.MicrosoftOnline.GetAzurePerDayPerOrganizationDataAsync(billingYear, billingMonth, currentDay);
            return WebMapper.ToPerDayStackDataUi(result);
        }

        [HttpPost]
        public async Task<ConsumedReportItemUi[]> GetAzureConsumedReports(int orgItemId, string date, bool isAdmin)
        {
            // The date is expected as "YYYY-MM"; only the first two '-'-separated parts are read,
            // and a non-numeric part or a missing month makes parsing throw before any proxy call.
            int year = int.Parse(date.Split('-')[0]);
            int month = int.Parse(date.Split('-')[1]);
            var report = await Proxies.MicrosoftOnline.GetAzureConsumedReportAsync(year, month, orgItemId);
            var reports = report.ReportItems.Select(report =>
            {
                // Each item is changed in place: admins get the base billable price and everyone
                // else gets the price with margin, before mapping.
                report.Price = isAdmin ? report.BillableItem.Price : report.BillableItem.PriceWithMargin;
                return report;
            }).ToArray();
            return reports.ToArray(WebMapper.ToConsumedReportItemUi);
        }

        [HttpPost]
        public async Task<OrgUi[]> GetAllHostedOrganizations(int packageId, bool includeOrgWithEmptySettings)
        {
            var result = new List<HostedOrganization>();
            var organizations = await Proxies.Organizations.GetOrganizationsAsync(packageId, true);
            // Organizations are sorted by name before filtering, so the output keeps that order.
            foreach (var org in organizations.OrderBy(o => o.Name))
            {
                if (!includeOrgWithEmptySettings)
                {
                    // The filtering path fetches O365 settings one organization at a time, so it
                    // makes one extra proxy call per organization.
                    var o365Settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(org.Id);
                    // Missing settings, a missing TenantId or a missing AzurePlanId all drop the
                    // organization.
                    if (o365Settings?.TenantId != null && o365Settings.OrganizationAzureSettings?.AzurePlanId != null)
                    {
                        result.Add(org);
                    }
                }
                else
                {
                    result.Add(org);
                }
            }
            return result.ToArray().ToArray(WebMapper.ToOrgUi);
        }

        /// <summary>
        /// With no verb attribute, this route matches requests of any HTTP method.
        /// </summary>
        public async Task<OrganizationUi[]> GetCloudFolderOrganizations(int userId)
        {
            var users = await Proxies.Users.GetUsersAsync(userId, false, false);
            // When the user lookup returns any users, organizations are found through that list;
            // when it returns none, the lookup falls back to the user id alone.
            var organizations = users.Any()
                ? await Proxies.Organizations.GetCloudFoldersOrganizationsByUsersAsync(users)
                : await Proxies.Organizations.GetCloudFoldersOrganizationsByUserIdAsync(userId);
            return organizations.ToArray(WebMapper.ToOrganizationUi);
        }
    }
}
