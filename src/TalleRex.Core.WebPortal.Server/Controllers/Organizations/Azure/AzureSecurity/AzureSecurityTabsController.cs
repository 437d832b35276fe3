/*
 * Exposes an authorized POST action that fetches the Azure security tab items for an organization
 * item and package from the injected tabs service and returns them unchanged. The proxy provider
 * and authorized user are passed on to the base class.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSecurity;

[Microsoft.AspNetCore.Authorization.Authorize]
[ApiController]
[Microsoft.AspNetCore.Mvc.Route("api/Organizations/Azure/AzureSecurity/[controller]/[action]")]
public class AzureSecurityTabsController : ControllerBaseExt
    , IAzureSecurityTabsController
{
    readonly AzureSecurityTabsService _tabsService;

    public AzureSecurityTabsController(AzureSecurityTabsService tabsService, IProxyProvider proxies, AuthorizedUserProvider authorizedUser) 
        : base(proxies, authorizedUser)
    {
        _tabsService = tabsService;
    }

    [Microsoft.AspNetCore.Mvc.HttpPost]
    public async System.Threading.Tasks.Task<TabItemUi[]> GetAzureSecurityTabs(int orgItemId, int packageId)
    {
        // The arguments go in the reverse of this action's order: package id first, organization
        // item id second.
        var results = await _tabsService.GetAzureSecurityTabs(packageId, orgItemId);
        return results;
    }
}
