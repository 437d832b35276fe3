/*
 * Exposes the Azure application group, application catalog, group assignment and dashboard
 * operations of the settings area as POST endpoints for signed-in users. Each action converts its
 * UI input with WebMapper where needed, makes one awaited call on Proxies.MicrosoftOnline, and
 * maps the reply back to UI types. The controller keeps no state of its own. Paged lists are
 * rebuilt as TablePagedDataUi from the mapped rows and the total in the service result.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    /// <summary>
    /// Every action needs an authenticated user, and the route puts the action name in the path,
    /// e.g. api/Settings/AzureApplicationGroups/GetApplicationGroup.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class AzureApplicationGroupsController : ControllerBaseExt, IAzureApplicationGroupsController
    {
        public AzureApplicationGroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser) { }

        #region Application Groups

        [HttpPost]
        public async Task<TablePagedDataUi<AzureApplicationGroupUi>> GetApplicationGroupsPaged(
            TableSearchPagedFilter filter)
        {
            // The filter's paging, single-column filter and sort values are passed through
            // unchanged, and Total is copied from the service result rather than counted from
            // Data.
            var result = await Proxies.MicrosoftOnline.GetApplicationGroupsPagedAsync(
                filter.PageSize, filter.PageIndex, filter.FilterColumn, filter.FilterValue, filter.OrderBy);

            return new TablePagedDataUi<AzureApplicationGroupUi>
            {
                Data = result.Data.ToArray(WebMapper.ToAzureApplicationGroupUi),
                Total = result.Total
            };
        }

        [HttpPost]
        public async Task<AzureApplicationGroupUi> GetApplicationGroup(int id)
        {
            var result = await Proxies.MicrosoftOnline.GetApplicationGroupAsync(id);
            return WebMapper.ToAzureApplicationGroupUi(result);
        }

        [HttpPost]
        public async Task<int> CreateApplicationGroup(AzureApplicationGroupUi group, [FromQuery] List<int> applicationIds)
        {
            // The group comes from the request body while applicationIds is bound from the query
            // string. The ?. keeps a null list as null instead of turning it into an empty array.
            var groupInfo = WebMapper.ToAzureApplicationGroupInfo(group);
            // The service's integer result is returned to the client without any check.
            var result = await Proxies.MicrosoftOnline.CreateApplicationGroupAsync(groupInfo, applicationIds?.ToArray());
            return result;
        }

        [HttpPost]
        public async Task UpdateApplicationGroup(AzureApplicationGroupUi group, [FromQuery] List<int> applicationIds)
        {
            // This uses the same mapping and query-bound id list as creation, so a null list also
            // stays null here.
            var groupInfo = WebMapper.ToAzureApplicationGroupInfo(group);
            await Proxies.MicrosoftOnline.UpdateApplicationGroupAsync(groupInfo, applicationIds?.ToArray());
        }

        [HttpPost]
        public async Task DeleteApplicationGroup(int id)
        {
            await Proxies.MicrosoftOnline.DeleteApplicationGroupAsync(id);
        }

        #endregion

        #region Application Catalog

        [HttpPost]
        public async Task<TablePagedDataUi<AzureApplicationCatalogUi>> GetApplicationCatalogPaged(AzureApplicationCatalogPagedFilter filter)
        {
            // The leading argument is always sent as null from this endpoint. Filter travels in
            // its string form, and ExcludeApplicationIds is sent as an array, or as null when it
            // is absent.
            var result = await Proxies.MicrosoftOnline.GetApplicationCatalogPagedAsync(
                null,
                filter.PageSize,
                filter.PageIndex,
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy,
                filter.Filter.ToString(),
                filter.ExcludeApplicationIds?.ToArray()
            );

            return new TablePagedDataUi<AzureApplicationCatalogUi>
            {
                Data = result.Data.ToArray(WebMapper.ToAzureApplicationCatalogUi),
                Total = result.Total
            };
        }

        [HttpPost]
        public async Task SetApplicationRiskLevel(int applicationId, RiskLevelUi riskLevel)
        {
            // The risk level travels as the enum's underlying integer, so renumbering or
            // reordering RiskLevelUi changes what the service receives.
            await Proxies.MicrosoftOnline.SetApplicationRiskLevelAsync(applicationId, (int)riskLevel);
        }

        #endregion

        #region Application Group Assignment

        [HttpPost]
        public async Task<List<AzureApplicationCustomerUi>> GetApplicationCustomers(int applicationId)
        {
            var result = await Proxies.MicrosoftOnline.GetApplicationCustomersAsync(applicationId);
            return result.ToList(WebMapper.ToAzureApplicationCustomerUi);
        }

        [HttpPost]
        public async Task<List<AzureApplicationGroupUi>> GetAllApplicationGroups()
        {
            var result = await Proxies.MicrosoftOnline.GetAllApplicationGroupsAsync();
            return result.ToList(WebMapper.ToAzureApplicationGroupUi);
        }

        [HttpPost]
        public async Task SetApplicationGroups(int applicationId, List<int> groupIds)
        {
            // Unlike create and update, this replaces a missing groupIds list with an empty array,
            // so the service never receives null here.
            await Proxies.MicrosoftOnline.SetApplicationGroupsAsync(applicationId, (groupIds ?? []).ToArray());
        }

        #endregion

        #region Dashboard

        [HttpPost]
        public async Task<AzureAppDashboardUi> GetAppDashboard()
        {
            var result = await Proxies.MicrosoftOnline.GetAppDashboardAsync();
            return WebMapper.ToAzureAppDashboardUi(result);
        }

        [HttpPost]
        public async Task<byte[]> GetAzureAppsReportFile()
        {
            // The service's bytes are returned unchanged, and the JSON output serializes a byte[]
            // as a base64 string.
            var result = await Proxies.MicrosoftOnline.GetAzureAppsReportFileAsync();
            return result;
        }

        #endregion
    }
}
