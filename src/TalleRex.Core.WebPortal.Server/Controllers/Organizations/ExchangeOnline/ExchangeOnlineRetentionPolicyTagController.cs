/*
 * Authorized API controller for Exchange Online retention policy tags. Unlike the policy
 * controller, every action here, reads and writes alike, delegates to RetentionPolicyTagService,
 * so any mapping or validation lives there. Single-tag reads and all writes use the
 * ExchangeOnlineRetentionPolicyTagEdit model, while the paged list returns
 * ExchangeOnlineRetentionPolicyTagUi rows.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    public class ExchangeOnlineRetentionPolicyTagController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        RetentionPolicyTagService retentionPolicyTagService)
        : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineRetentionPolicyTagController
    {
        private readonly RetentionPolicyTagService _retentionPolicyTagService = retentionPolicyTagService;

        [HttpPost]
        public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetExchangeOnlineRetentionPolicyTagsPaged(RetentionPolicyTagFilter filter)
        {
            var result = await _retentionPolicyTagService.GetRetentionPolicyTags(filter);

            return result;
        }

        [HttpPost]
        public async Task<ExchangeOnlineRetentionPolicyTagEdit> GetRetentionPolicyTag(int? itemId, string id)
        {
            // itemId.Value throws InvalidOperationException if itemId is absent; the same holds
            // for Create, Update and Delete below.
            var tag = await _retentionPolicyTagService.GetRetentionPolicyTag(itemId.Value, id);
            return tag;
        }

        [HttpPost]
        public async Task Create(int? itemId, ExchangeOnlineRetentionPolicyTagEdit newTag)
        {
            // The edit model is handed to the service as is, so the tag identity for Update must
            // already be inside updatedTag.
            await _retentionPolicyTagService.Create(itemId.Value, newTag);
        }

        [HttpPost]
        public async Task Update(int? itemId, ExchangeOnlineRetentionPolicyTagEdit updatedTag)
        {
            await _retentionPolicyTagService.Update(itemId.Value, updatedTag);
        }

        [HttpPost]
        public async Task Delete(int? itemId, string id)
        {
            await _retentionPolicyTagService.Remove(itemId.Value, id);
        }
    }
}
