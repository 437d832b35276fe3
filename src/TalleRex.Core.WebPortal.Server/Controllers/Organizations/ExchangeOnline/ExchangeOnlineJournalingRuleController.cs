/*
 * Exposes authorized HTTP endpoints for listing, reading, creating, updating and deleting Exchange
 * Online journaling rules of an organization item. Unlike controllers that call proxies directly,
 * every action here awaits one method of the injected ExchangeOnlineJournalingRuleService and
 * returns its result unchanged, so all mapping and proxy work lives in that service. The proxies
 * and user provider go only to the base constructor; this class keeps just the service reference.
 */
namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
    using System.Threading.Tasks;
    using TalleRex.Core.WebPortal.Server.Common;
    using TalleRex.Core.WebPortal.Server.Mapper;
    using TalleRex.Core.WebPortal.Server.Services;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Authorization;
    using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;

    [Authorize]
    [Route($"api/Organizations/ExchangeOnline/[controller]/[action]")]
    [ApiController]
    public class ExchangeOnlineJournalingRuleController : ControllerBaseExt, IExchangeOnlineJournalingRuleController
    {
        readonly private ExchangeOnlineJournalingRuleService _journalingRuleService;

        public ExchangeOnlineJournalingRuleController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            ExchangeOnlineJournalingRuleService journalingRuleService) : base(proxies, authorizedUser)
        {
            _journalingRuleService = journalingRuleService;
        }

        [HttpPost]
        public async Task<List<ExchangeOnlineJournalingRuleUI>> GetJournalingRules(int itemId)
        {
            return await _journalingRuleService.GetJournalingRules(itemId);
        }

        /// <summary>
        /// The only action without an HTTP verb attribute, so it answers any verb; it returns the
        /// edit model through the service's GetConnector, unlike GetJournalingRule, which returns
        /// the list-item shape through the service's Get.
        /// </summary>
        public async Task<ExchangeOnlineJournalingRuleEditUi> Get(int itemId, string identity)
        {
            return await _journalingRuleService.GetConnector(itemId, identity);
        }

         [HttpPost]
        public async Task<ExchangeOnlineJournalingRuleUI> GetJournalingRule(int itemId, string id)
        {
            return await _journalingRuleService.Get(itemId, id);
        }

        /// <summary>
        /// Create and Update both take the edit model, the same type Get returns, so a client can
        /// load a rule with Get, change it and post it back.
        /// </summary>
        [HttpPost]
        public async Task Create(int itemId, ExchangeOnlineJournalingRuleEditUi newJournalingRule)
        {
             await _journalingRuleService.Create(itemId, newJournalingRule);
        }

        [HttpPost]
        public async Task Update(int itemId, ExchangeOnlineJournalingRuleEditUi updatedJournalingRule)
        {
            await _journalingRuleService.Update(itemId, updatedJournalingRule);
        }

        /// <summary>
        /// Forwards to the service's Remove, addressing the rule by the same id string used by
        /// GetJournalingRule.
        /// </summary>
        [HttpPost]
        public async Task Delete(int itemId, string id)
        {
            await _journalingRuleService.Remove(itemId, id);
        }
    }
}
