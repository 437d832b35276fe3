/*
 * Serves organization data to the web portal by forwarding each action to a backend proxy and
 * reshaping the reply. The full organization list is mapped item by item through WebMapper. A
 * single organization is reduced to its id, owning user id and package id.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class OrganizationController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IOrganizationController
{
    public async Task<OrganizationUi[]> GetAllOrganizations()
    {
        var organizations = await Proxies.Organizations.GetAllOrganizationsAsync();

        return organizations.ToArray(WebMapper.ToOrganizationUi);
    }

    [HttpPost]
    public async Task<OrganizationInfoUi> GetOrganizationInfo(int orgItemId)
    {
        // The single organization is looked up through the Exchange server proxy, not the
        // organizations proxy used above, and only three of its fields are copied into the
        // response.
        var organization = await Proxies.ExchangeServer.GetOrganizationAsync(orgItemId);

        return new OrganizationInfoUi
        {
            Id = organization.Id,
            UserId = organization.UserId,
            PackageId = organization.PackageId
        };
    }
}
