/*
 * Serves the list of domains that belong to an organization item. The list is fetched through the
 * organizations proxy and mapped to UI objects, and it can be narrowed to verified domains that
 * carry a MOS domain type.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Server implementation of DomainSelectorController.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class DomainSelectorController : ControllerBaseExt, IDomainSelectorController
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DomainSelectorController"/> class.
    /// </summary>
    public DomainSelectorController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    #endregion

    #region Methods

    [HttpPost]
    public async Task<OrganizationDomainNameUi[]> GetOrganizationDomains(int orgItemId, bool showOnlyMosDomains)
    {
        // The full domain list is loaded first, and any filtering happens in memory afterwards.
        OrganizationDomainName[] orgDomains = await Proxies.Organizations.GetOrganizationDomainsAsync(orgItemId);

        var filteredDomains = orgDomains;
        // When the flag is set, a domain is kept only if its MosDomainType is not None and
        // MosIsVerified is true; otherwise every fetched domain passes through unchanged.
        if (showOnlyMosDomains == true)
            filteredDomains = [.. orgDomains.Where(x => x.MosDomainType != MosDomainTypes.None && x.MosIsVerified)];

        // A null result from the mapper becomes an empty array, so callers always receive an
        // array.
        return WebMapper.ToArray(filteredDomains, WebMapper.ToOrganizationDomainNameUi) ?? [];
    }

    #endregion
}
