/*
 * Authorized ASP.NET Core API controller for mail-enabled security groups in an Exchange Online
 * organization. The paged listing is read through EoMailEnabledSecurityGroupService. Creation
 * bypasses that service: the incoming distribution-group DTO is mapped with WebMapper and sent
 * straight to the ExchangeOnline proxy.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;

[Authorize]
[ApiController]
[Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
public class ExchangeOnlineMailEnabledSecurityGroupsController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    EoMailEnabledSecurityGroupService eOMailEnabledSecurityGroupService)
    : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineMailEnabledSecurityGroupsController
{
    private readonly EoMailEnabledSecurityGroupService _mailEnabledSecurityGroupService = eOMailEnabledSecurityGroupService;

    /// <summary>
    /// The route template ends in [action], so the method name is the URL segment; renaming an
    /// action changes its endpoint for every client.
    /// </summary>
    [HttpPost]
    public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineMailEnabledSecurityGroupRowPaged(
        EODListTablePagedFilter filter)
    {
        // The filter is passed through unchanged, so paging and sorting are decided entirely by
        // the service.
        var result = await _mailEnabledSecurityGroupService.GetExchangeOnlineMailEnabledSecurityGroupPaged(filter);

        return result;
    }

    [HttpPost]
    public async Task CreateMailEnabledSecurityGrou(int orgItemId, EOCreateDistributionGroup distributionGroup)
    {
        // Security groups reuse the distribution-group create DTO and its mapper, so a change to
        // that mapping affects this endpoint as well.
        var exchangeOnlineCreateDistributionGroup = WebMapper.ToExchangeOnlineCreateDistributionGroup(distributionGroup);
        await Proxies.ExchangeOnline.CreateMailEnabledSecurityGroupAsync(orgItemId, exchangeOnlineCreateDistributionGroup);
    }
}
