/*
 * Routes Exchange Server transport rule management for an orgItemId to TransportRulesService
 * through authorized POST actions that return results unchanged. Rules are addressed by a string
 * identity, while create and update carry the full TransportRuleUi. Two further reads return
 * message classifications and RMS templates for the same orgItemId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class TransportRulesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, TransportRulesService transportRulesService)
        : ControllerBaseExt(proxies, authorizedUser), ITransportRulesController
    {
        private readonly TransportRulesService _transportRulesService = transportRulesService;

        [HttpPost]
        public async Task<TransportRuleRow[]?> GetTransportRules(int orgItemId)
        {
            var result = await _transportRulesService.GetTransportRules(orgItemId);
            return result;
        }

        /// <summary>
        /// Passes the moveDown flag straight through; how the rule's position changes is decided by
        /// the service.
        /// </summary>
        [HttpPost]
        public async Task MoveRule(int orgItemId, string identity, bool moveDown)
        {
            await _transportRulesService.MoveRule(orgItemId, identity, moveDown);
        }

        /// <summary>
        /// Deletion needs only the rule's identity string within the orgItemId.
        /// </summary>
        [HttpPost]
        public async Task DeleteRule(int orgItemId, string identity)
        {
            await _transportRulesService.DeleteRule(orgItemId, identity);
        }

        /// <summary>
        /// Reads a single rule by identity as a TransportRuleUi, the same model that CreateRule and
        /// UpdateRule accept.
        /// </summary>
        [HttpPost]
        public async Task<TransportRuleUi?> GetTransportRule(int orgItemId, string identity)
        {
            var result = await _transportRulesService.GetTransportRule(orgItemId, identity);
            return result;
        }

        [HttpPost]
        public async Task CreateRule(int orgItemId, TransportRuleUi rule)
        {
            await _transportRulesService.CreateRule(orgItemId, rule);
        }

        /// <summary>
        /// There is no separate identity parameter, so the TransportRuleUi must itself identify the
        /// rule being updated.
        /// </summary>
        [HttpPost]
        public async Task UpdateRule(int orgItemId, TransportRuleUi rule)
        {
            await _transportRulesService.UpdateRule(orgItemId, rule);
        }

        /// <summary>
        /// The result uses the MailboxRules DTO from the hosted-organization policy settings
        /// namespace, not a transport-rule type.
        /// </summary>
        [HttpPost]
        public async Task<MailboxrRuleMessageClassificationUi[]?> GetMessageClassifications(int orgItemId)
        {
            var result = await _transportRulesService.GetMessageClassifications(orgItemId);
            return result;
        }

        [HttpPost]
        public async Task<ExchangeRmsTemplateUi[]?> GetRmsTemplates(int orgItemId)
        {
            var result = await _transportRulesService.GetRmsTemplates(orgItemId);
            return result;
        }
    }
}
