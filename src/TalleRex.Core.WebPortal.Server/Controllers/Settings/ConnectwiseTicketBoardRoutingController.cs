/*
 * Reads and edits a user's ticket board routing policy for the settings area. Every action is
 * scoped by a userId supplied by the client rather than taken from the signed-in user. Each action
 * maps rules between RoutingRuleUi and the provider type with WebMapper and makes one call on
 * Proxies.TicketBoardRoutings.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class ConnectwiseTicketBoardRoutingController : ControllerBaseExt, IConnectwiseTicketBoardRoutingController
    {
        public ConnectwiseTicketBoardRoutingController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        { }

        [HttpPost]
        public async Task<TicketBoardRoutingPolicyUi> GetBoardRoutingSettings(int userId)
        {
            var result = await Proxies.TicketBoardRoutings.GetBoardRoutingSettingsAsync(userId);
            return WebMapper.ToTicketBoardRoutingPolicyUi(result);
        }

        [HttpPost]
        public async Task AddRule(int userId, RoutingRuleUi rule)
        {
            // Add and update send the same mapped rule shape. No separate rule id is passed, so
            // which rule an update targets depends only on the mapped rule data.
            var ruleInfo = WebMapper.ToRoutingRule(rule);
            await Proxies.TicketBoardRoutings.AddRuleAsync(userId, ruleInfo);
        }

        [HttpPost]
        public async Task UpdateRule(int userId, RoutingRuleUi rule)
        {
            var ruleInfo = WebMapper.ToRoutingRule(rule);
            await Proxies.TicketBoardRoutings.UpdateRuleAsync(userId, ruleInfo);
        }

        [HttpPost]
        public async Task DeleteRule(int userId, int ruleId)
        {
            // Deletion needs only the two ids, so no mapping happens.
            await Proxies.TicketBoardRoutings.DeleteRuleAsync(userId, ruleId);
        }
    }
}
