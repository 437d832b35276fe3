/*
 * Routes Exchange Server retention management for an orgItemId to RetentionPolicyService. One set
 * of authorized POST actions handles retention tags, keyed by tagId, and another handles retention
 * policies, keyed by planId. Each action awaits the service and returns its result unchanged, with
 * no validation or mapping in the controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer
{
    [Route("api/Organizations/ExchangeServer/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class RetentionPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, RetentionPolicyService retentionPolicyService)
        : ControllerBaseExt(proxies, authorizedUser), IRetentionPoliciesController
    {
        private readonly RetentionPolicyService _retentionPolicyService = retentionPolicyService;

        /// <summary>
        /// Create and update take the whole RetentionTagUi with no separate tag id. On update,
        /// whatever identifies the tag therefore has to travel inside the DTO.
        /// </summary>
        [HttpPost]
        public async Task CreateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
        {
            await _retentionPolicyService.CreateRetentionPolicyTag(orgItemId, tag);
        }

        [HttpPost]
        public async Task<RetentionTagUi[]?> GetRetentionPolicyTags(int orgItemId)
        {
            var result = await _retentionPolicyService.GetRetentionPolicyTags(orgItemId);
            return result;
        }

        [HttpPost]
        public async Task UpdateRetentionPolicyTag(int orgItemId, RetentionTagUi tag)
        {
            await _retentionPolicyService.UpdateRetentionPolicyTag(orgItemId, tag);
        }

        /// <summary>
        /// Delete and single fetch address a tag by tagId alone, scoped by orgItemId.
        /// </summary>
        [HttpPost]
        public async Task DeleteRetentionPolicyTag(int orgItemId, int tagId)
        {
            await _retentionPolicyService.DeleteRetentionPolicyTag(orgItemId, tagId);
        }

        [HttpPost]
        public async Task<RetentionTagUi?> GetRetentionPolicyTag(int orgItemId, int tagId)
        {
            var result = await _retentionPolicyService.GetRetentionPolicyTag(orgItemId, tagId);
            return result;
        }

        /// <summary>
        /// Policies are addressed by a parameter named planId, which goes to the service unchanged.
        /// </summary>
        [HttpPost]
        public async Task DeleteRetentionPolicy(int orgItemId, int planId)
        {
            await _retentionPolicyService.DeleteRetentionPolicy(orgItemId, planId);
        }

        [HttpPost]
        public async Task<RetentionPolicyUi?> GetRetentionPolicy(int orgItemId, int planId)
        {
            var result = await _retentionPolicyService.GetRetentionPolicy(orgItemId, planId);
            return result;
        }

        /// <summary>
        /// Returns RetentionPolicyTagUi items, a different type from the RetentionTagUi list
        /// returned by GetRetentionPolicyTags.
        /// </summary>
        [HttpPost]
        public async Task<RetentionPolicyTagUi[]?> GetPolicyTags(int orgItemId)
        {
            var result = await _retentionPolicyService.GetPolicyTags(orgItemId);
            return result;
        }

        /// <summary>
        /// Update and add share the RetentionPolicyUi model with no separate id parameter. For an
        /// update, the DTO itself must carry the policy's identity.
        /// </summary>
        [HttpPost]
        public async Task UpdateRetentionPolicy(int orgItemId, RetentionPolicyUi model)
        {
            await _retentionPolicyService.UpdateRetentionPolicy(orgItemId, model);
        }

        [HttpPost]
        public async Task AddRetentionPolicy(int orgItemId, RetentionPolicyUi model)
        {
            await _retentionPolicyService.AddRetentionPolicy(orgItemId, model);
        }

        /// <summary>
        /// Unlike the other reads in this controller, the declared result here is a non-nullable
        /// array.
        /// </summary>
        [HttpPost]
        public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int orgItemId)
        {
            var result = await _retentionPolicyService.GetRetentionPolicies(orgItemId);
            return result;
        }
    }
}
