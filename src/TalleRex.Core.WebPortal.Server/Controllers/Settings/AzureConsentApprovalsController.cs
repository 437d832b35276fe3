/*
 * Serves the signed-in side of consent approvals: listing pending requests a page at a time,
 * showing one request, and checking, approving or denying it. Reads go straight to
 * Proxies.MicrosoftOnline and are mapped to AzureConsentApprovalUi. The three decision actions
 * first resolve the current user through AuthorizedUser and send that user's Id. This controller
 * itself makes no permission check, and Approve and Deny do not call CanApprove.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
    [Authorize]
    [ApiController]
    [Route("api/Settings/[controller]/[action]")]
    public class AzureConsentApprovalsController : ControllerBaseExt, IAzureConsentApprovalsController
    {
        public AzureConsentApprovalsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser) { }

        [HttpPost]
        public async Task<TablePagedDataUi<AzureConsentApprovalUi>> GetPendingApprovalsPaged(TableSearchPagedFilter filter)
        {
            var result = await Proxies.MicrosoftOnline.GetPendingConsentApprovalsPagedAsync(
                filter.PageSize, filter.PageIndex, filter.FilterColumn, filter.FilterValue, filter.OrderBy);

            return new TablePagedDataUi<AzureConsentApprovalUi>
            {
                Data = result.Data.ToArray(WebMapper.ToAzureConsentApprovalUi),
                Total = result.Total
            };
        }

        [HttpPost]
        public async Task<AzureConsentApprovalUi> GetApprovalDetail(int id)
        {
            var result = await Proxies.MicrosoftOnline.GetConsentApprovalAsync(id);
            return WebMapper.ToAzureConsentApprovalUi(result);
        }

        [HttpPost]
        public async Task<bool> CanApprove(int id)
        {
            // The answer depends on both the approval id and the current user's Id, and it is
            // returned exactly as the service gives it.
            var currentUser = await AuthorizedUser.GetUser();
            var result = await Proxies.MicrosoftOnline.CanApproveConsentAsync(id, currentUser.Id);
            return result;
        }

        [HttpPost]
        public async Task Approve(int id, string comment)
        {
            var currentUser = await AuthorizedUser.GetUser();
            // A null comment is sent as an empty string, so the service always receives a non-null
            // comment.
            await Proxies.MicrosoftOnline.ApproveConsentAsync(id, currentUser.Id, comment ?? string.Empty);
        }

        [HttpPost]
        public async Task Deny(int id, string comment)
        {
            var currentUser = await AuthorizedUser.GetUser();
            // This mirrors Approve, with the same user lookup and comment defaulting; only the
            // proxy call differs.
            await Proxies.MicrosoftOnline.DenyConsentAsync(id, currentUser.Id, comment ?? string.Empty);
        }
    }
}
