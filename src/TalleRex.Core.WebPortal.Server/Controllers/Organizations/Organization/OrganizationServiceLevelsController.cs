/*
 * Exposes organization service levels as an authorized web API, with each action forwarding one
 * call to the organizations proxy. Read actions take the proxy's provider objects and map them to
 * OrganizationServiceLevelUi through WebMapper. Write actions do the reverse, mapping the UI
 * object to the provider type before sending it. The controller keeps no state of its own beyond
 * the Proxies instance it inherits, so actions need no call order.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OrganizationServiceLevel = TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationServiceLevel;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// The route contains the action name, so each method gets its own URL segment under
    /// api/Organizations/Organization/OrganizationServiceLevels, for example
    /// .../GetOrganizationServiceLevel.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class OrganizationServiceLevelsController : ControllerBaseExt, IOrganizationServiceLevelsController
    {
        /// <summary>
        /// The base class receives both dependencies and provides the Proxies property that every
        /// action here calls.
        /// </summary>
        public OrganizationServiceLevelsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevels()
        {
            var orgServiceLevels = await Proxies.Organizations.GetOrganizationServiceLevelsAsync();
            // WebMapper.ToArray applies the per-item mapper, and ToList then produces the List
            // that the interface's return type requires.
            return WebMapper.ToArray(orgServiceLevels, WebMapper.ToOrganizationServiceLevelUi).ToList();
        }

        /// <summary>
        /// The mapping matches the plain list action; only the proxy method differs.
        /// </summary>
        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevelsWithAssignedCount()
        {
            var orgServiceLevels = await Proxies.Organizations.GetOrganizationServiceLevelsWithAssignedCountAsync();
            return WebMapper.ToArray(orgServiceLevels, WebMapper.ToOrganizationServiceLevelUi).ToList();
        }

        public async Task<OrganizationServiceLevelUi?> GetOrganizationServiceLevel(int orgServiceLevelId)
        {
            var orgServiceLevel = await Proxies.Organizations.GetOrganizationServiceLevelAsync(orgServiceLevelId);
            return WebMapper.ToOrganizationServiceLevelUi(orgServiceLevel);
        }

        public async Task<OrganizationServiceLevelUi?> GetOrganizationServiceLevelByOrgId(int orgId)
        {
            var orgServiceLevel = await Proxies.Organizations.GetOrganizationServiceLevelByOrgIdAsync(orgId);
            return WebMapper.ToOrganizationServiceLevelUi(orgServiceLevel);
        }

        public async Task<int> AddOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel)
        {
            var providerOrgServiceLevel = WebMapper.ToOrganizationServiceLevel(orgServiceLevel);
            var result = await Proxies.Organizations.AddOrganizationServiceLevelAsync(providerOrgServiceLevel);
            // The int from the proxy is returned unchanged.
            return result;
        }
        
        public async Task UpdateOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel)
        {
            var providerOrgServiceLevel = WebMapper.ToOrganizationServiceLevel(orgServiceLevel);
            await Proxies.Organizations.UpdateOrganizationServiceLevelAsync(providerOrgServiceLevel);
        }
        
        public async Task DeleteOrganizationServiceLevel(int orgServiceLevelId)
        {
            // Only the id is sent, so no mapping is needed.
            await Proxies.Organizations.DeleteOrganizationServiceLevelAsync(orgServiceLevelId);
        }
    }
}
