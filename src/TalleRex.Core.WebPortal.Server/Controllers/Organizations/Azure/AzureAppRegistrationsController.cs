/*
 * Exposes the application-registration links of an organization over HTTP, and every action here
 * hands its work to the MicrosoftOnline proxy reached through the base class. The paged list
 * action breaks the table filter into separate proxy arguments and converts each returned row to
 * its UI shape with WebMapper. The other three actions pass the proxy's task straight back, so the
 * proxy's result or exception reaches the caller unchanged.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;

[Route("api/Organizations/Azure/[controller]/[action]")]
[ApiController]
[Authorize]
public class AzureAppRegistrationsController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser)
    : ControllerBaseExt(proxies, authorizedUser), IAzureAppRegistrationsController
{
    [HttpPost]
    public async Task<TablePagedDataUi<AzureApplicationTenantLinkUi>> GetOrganizationApplicationsPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        // Paging, filtering and sorting are all done by the proxy call, so the rows that come back
        // are already one page in the requested order.
        var data = await Proxies.MicrosoftOnline.GetOrganizationApplicationsPagedAsync(orgItemId, filter.PageSize, filter.PageIndex, filter.FilterColumn, filter.FilterValue, filter.OrderBy);

        // Total is copied from the proxy's result and never recounted here, so it stays the full
        // count of matches, not the length of this page.
        return new TablePagedDataUi<AzureApplicationTenantLinkUi>
        {
            Data = data.Data.ToArray(WebMapper.ToAzureApplicationTenantLinkUi),
            Total = data.Total
        };
    }

    [HttpPost]
    public Task SetApplicationLinkStatus(int linkId, int status)
        => Proxies.MicrosoftOnline.SetApplicationLinkStatusAsync(linkId, status);

    /// <summary>
    /// A null justification is sent as an empty string, so the proxy never receives null from this
    /// action.
    /// </summary>
    [HttpPost]
    public Task SetApplicationLinkJustification(int linkId, string justification)
        => Proxies.MicrosoftOnline.SetApplicationLinkJustificationAsync(linkId, justification ?? string.Empty);

    /// <summary>
    /// The report comes back as raw bytes with no file name or content type added here.
    /// </summary>
    [HttpPost]
    public Task<byte[]> GetOrganizationAzureAppsReportFile(int orgItemId)
        => Proxies.MicrosoftOnline.GetOrganizationAzureAppsReportFileAsync(orgItemId);
}
