/*
 * Exposes journaling-rule management for an organization as authorized POST endpoints: a paged
 * listing, creation by display name, reading and updating one rule's settings, and deletion. Each
 * action forwards its arguments unchanged to the injected ExchangeJournalingRulesService and
 * returns its result. Every call is scoped by orgItemId, and single rules are addressed by an int
 * ruleId.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    /// <summary>
    /// The [action] token puts the method name in the URL, so the spelling DeleteJournaligRule is
    /// part of the endpoint path. A rename would move the endpoint and break the matching interface
    /// member.
    /// </summary>
    [Authorize]
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    public class JournalingRulesController : ControllerBaseExt, TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer.IJournalingRulesController
    {
        /// <summary>
        /// This is the only dependency the actions use; the proxies and authorizedUser go to the
        /// base class.
        /// </summary>
        private readonly ExchangeJournalingRulesService _journalingRulesService;

        public JournalingRulesController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            ExchangeJournalingRulesService journalingRulesService)
            : base(proxies, authorizedUser) 
        {
            _journalingRulesService = journalingRulesService;
        }

        /// <summary>
        /// The filter carries the search and paging values. The page comes back typed as
        /// TablePagedDataUi of ExchangeAccountUi, exactly as the service returns it.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<ExchangeAccountUi>> GetJournalingRulesPaged(int orgItemId, TableSearchPagedFilter filter)
            => await _journalingRulesService.GetJournalingRulesPaged(orgItemId, filter);

        [HttpPost]
        public async Task DeleteJournaligRule(int orgItemId, int ruleId)
            => await _journalingRulesService.DeleteJournaligRule(orgItemId, ruleId);

        /// <summary>
        /// Only a display name is needed to create a rule. The int the service returns is passed
        /// back in the response body unchanged.
        /// </summary>
        [HttpPost]
        public async Task<int> CreateJournaligRule(int orgItemId, string displayName)
            => await _journalingRulesService.CreateJournaligRule(orgItemId, displayName);

        [HttpPost]
        public async Task<ExchangeJournalingRuleUi> GetJournaligRuleSettings(int orgItemId, int ruleId)
            => await _journalingRulesService.GetJournaligRuleSettings(orgItemId, ruleId);

        /// <summary>
        /// Takes the ruleId separately from the model, so the id in the query string names the rule
        /// the service updates.
        /// </summary>
        [HttpPost]
        public async Task UpdateJournalingRuleSettings(int orgItemId, int ruleId, ExchangeJournalingRuleUi model)
            => await _journalingRulesService.UpdateJournalingRuleSettings(orgItemId, ruleId, model);
    }
}
