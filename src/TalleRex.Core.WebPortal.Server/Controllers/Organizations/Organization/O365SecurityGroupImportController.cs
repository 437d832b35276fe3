/*
 * Lets authorized users list the Microsoft 365 groups available for import into an organization
 * and import a chosen set, both through the MicrosoftOnline proxy. Listing maps each group to
 * OrganizationSecurityGroupUi. Importing maps each selected ExchangeAccountUi to an
 * ExchangeAccount and passes the locationId along.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[ApiController]
[Authorize]
[Route($"api/Organizations/Organization/[controller]/[action]")]
public class O365SecurityGroupImportController : ControllerBaseExt, IO365SecurityGroupImportController
{
    public O365SecurityGroupImportController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<OrganizationSecurityGroupUi[]> GetO365GroupsForImport(int orgItemId)
    {
        // An orgItemId of 0 returns an empty array at once, without calling the proxy.
        if (orgItemId == 0)
            return [];

        var groups = await Proxies.MicrosoftOnline.GetO365GroupsForImportAsync(orgItemId);
        return groups
            .ToArray(WebMapper.ToOrganizationSecurityGroupUi);
    }

    [HttpPost]
    public async Task ImportO365Groups(int orgItemId, ExchangeAccountUi[] importedGroups, int locationId)
    {
        var result = await Proxies.MicrosoftOnline.ImportO365GroupsAsync(
            orgItemId,
            importedGroups.ToArray(WebMapper.ToExchangeAccount),
            locationId);

        // A failed import result is turned into an exception built from its Value, and a
        // successful one returns nothing.
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result.Value);
    }
}
