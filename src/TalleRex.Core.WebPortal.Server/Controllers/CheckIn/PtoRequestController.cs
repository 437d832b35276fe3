/*
 * Handles PTO requests for the signed-in user: creating them with a date-overlap check, listing
 * personal or employee requests with per-row cancel and approve flags, and approving, declining or
 * cancelling batches by id. Authorizer status comes from a comma-separated id list in the check-in
 * policy settings of the user's owner account, or the user's own settings when there is no owner.
 * Approve and decline require that status. Cancel lets authorizers act on any id, while others may
 * act only on their own requests. Each action resolves the current user through AuthorizedUser
 * before calling the check-in proxy.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.CheckIn
{
    [Authorize]
    [ApiController]
    [Route("api/CheckIn/[controller]/[action]")]
    public class PtoRequestController : ControllerBaseExt, IPtoRequestController
    {
        /// <summary>
        /// Resolves permission-based access for the signed-in user and is used only by
        /// GetRoleAccessToPtoRequest.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        public PtoRequestController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            PeerRoleService peerRoleService) : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public async Task<RoleAccessTypeUi> GetRoleAccessToPtoRequest()
        {
            return await _peerRoleService.GetPermAccess(
                await AuthorizedUser.GetUser(),
                PeerPerm.PERM_VIEW_PTO_REQUEST_LIST);
        }

        [HttpPost]
        public async Task CreatePtoRequest(PtoRequestCreateUi request)
        {
            var user = await AuthorizedUser.GetUser();

            // The overlap check runs only when both dates are set; a request missing either date
            // goes on to be created without it.
            if (request.DateFrom.HasValue && request.DateTo.HasValue &&
                await Proxies.CheckIn.HasPtoDateConflictAsync(user.UserId, request.DateFrom.Value, request.DateTo.Value))
            {
                throw new InvalidOperationException("You already have a PTO request for this time period. Please select different dates.");
            }

            var ptoRequest = request.ToPtoRequest();

            // Identity fields are assigned after mapping, so the stored owner is always the
            // signed-in user, overriding whatever the mapping produced.
            ptoRequest.UserId = user.UserId;
            ptoRequest.UserFirstName = user.FirstName;
            ptoRequest.UserLastName = user.LastName;

            await Proxies.CheckIn.CreatePtoRequestAsync(ptoRequest);
        }

        [HttpPost]
        public async Task<TablePagedDataUi<PtoRequestUi>> GetPtoRequests(DataQueryOptionsUi queryOptions, bool loadPersonalRequests = true)
        {
            var currentUser = await AuthorizedUser.GetUser();
            // Authorizer status is fetched once and applied to every row.
            var isCurrentUserPtoAuthorizer = await IsCurrentUserPtoAuthorizer();
            var result = await Proxies.CheckIn.GetPtoRequestsAsync(
                queryOptions.ToDataQueryOptions(),
                loadPersonalRequests ? currentUser.UserId : null);
            var ptoRequests = result.Data.ToArray(x => x.ToPtoRequestUi());

            foreach (var request in ptoRequests)
            {
                // A row can be cancelled only by its owner and only while it is still Pending.
                // CanApprove reflects the caller's authorizer status, including on their own rows.
                request.CanCancel = request.UserId == currentUser.UserId &&
                                    request.Status == PtoRequestStatusUi.Pending;
                request.CanApprove = isCurrentUserPtoAuthorizer;
            }

            return new TablePagedDataUi<PtoRequestUi> { Total = result.Total, Data = ptoRequests };
        }

        [HttpPost]
        public async Task<TablePagedDataUi<PtoRequestUi>> GetEmployeesPtoRequests(DataQueryOptionsUi queryOptions)
        {
            if (!await IsCurrentUserPtoAuthorizer())
            {
                throw new UnauthorizedAccessException("You are not authorized to view employees' PTO requests.");
            }

            var result = await Proxies.CheckIn.GetPtoRequestsAsync(queryOptions.ToDataQueryOptions());
            var pto = result.Data.ToArray(x => x.ToPtoRequestUi());

            foreach (var request in pto)
            {
                // Every row here is marked approvable and none cancellable, since only authorizers
                // reach this point.
                request.CanCancel = false;
                request.CanApprove = true;
            }

            return new TablePagedDataUi<PtoRequestUi> { Total = result.Total, Data = pto };
        }

        [HttpPost]
        public async Task<PtoApproveResultUi> ApprovePtoRequests(int[] ids)
        {
            var currentUser = await AuthorizedUser.GetUser();
            // Throws ForbiddenAccessException for non-authorizers. An empty id array skips the
            // check and still reaches the proxy.
            await EnsureCanApproveRequests(ids, currentUser);

            var result = await Proxies.CheckIn.ApprovePtoRequestsAsync(ids);

            return new PtoApproveResultUi
            {
                IsSuccess = result.IsSuccess,
                Warnings = result.InfoMessages,
                Errors = result.ErrorCodes
            };
        }

        [HttpPost]
        public async Task DeclinePtoRequests(int[] ids)
        {
            var currentUser = await AuthorizedUser.GetUser();
            await EnsureCanApproveRequests(ids, currentUser);
            await Proxies.CheckIn.DeclinePtoRequestsAsync(ids);
        }

        [HttpPost]
        public async Task CancelPtoRequests(CancelPtoRequestsUi request)
        {
            var currentUser = await AuthorizedUser.GetUser();
            var isAuthorizer = await IsCurrentUserPtoAuthorizer(currentUser);
            await EnsureCanCancelRequests(request.Ids, currentUser, isAuthorizer);

            await Proxies.CheckIn.CancelPtoRequestsAsync(
                request.Ids,
                isAuthorizer ? null : currentUser.UserId,
                request.Reason);
        }

        [HttpPost]
        public async Task<bool> HasPtoDateConflict(DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null)
        {
            var currentUser = await AuthorizedUser.GetUser();
            return await Proxies.CheckIn.HasPtoDateConflictAsync(currentUser.UserId, dateFrom, dateTo, excludeRequestId);
        }

        [HttpPost]
        public async Task<bool> IsCurrentUserPtoAuthorizer()
        {
            var currentUser = await AuthorizedUser.GetUser();
            return await IsCurrentUserPtoAuthorizer(currentUser);
        }

        private async Task<bool> IsCurrentUserPtoAuthorizer(UserInfo currentUser)
        {
            try
            {
                // When OwnerId is 0 the user's own settings are read, otherwise the owner's, so
                // the authorizer list is defined per owner account.
                var ownerId = currentUser.OwnerId != 0 ? currentUser.OwnerId : currentUser.UserId;
                var ownerSettings = await Proxies.Users.GetUserSettingsAsync(
                    ownerId,
                    UserSettings.CHECK_IN_POLICY);
                // A null settings object gives a null value here, which the blank check below
                // turns into false.
                var rawAuthorizers = ownerSettings?[UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS];

                if (string.IsNullOrWhiteSpace(rawAuthorizers))
                {
                    return false;
                }

                // The setting is a comma-separated id list with empty entries dropped and spaces
                // trimmed. For example, " 12, ,7" gives 12 and 7 and matches user 7. Non-numeric
                // entries are skipped.
                foreach (var rawId in rawAuthorizers.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    if (int.TryParse(rawId, out var authorizerId) && authorizerId == currentUser.UserId)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                // Any failure while reading or parsing the settings denies authorizer status
                // instead of propagating.
                return false;
            }
        }

        private async Task EnsureCanApproveRequests(int[] ids, UserInfo currentUser)
        {
            // With nothing to approve or decline, no permission check is made.
            if (ids.Length == 0)
            {
                return;
            }

            if (!await IsCurrentUserPtoAuthorizer(currentUser))
            {
                throw new ForbiddenAccessException(PeerPerm.PERM_VIEW_PTO_REQUEST_LIST);
            }
        }

        private async Task EnsureCanCancelRequests(int[] ids, UserInfo currentUser, bool isAuthorizer)
        {
            if (ids.Length == 0)
            {
                return;
            }

            // Authorizers may cancel any request, so the ownership lookup is skipped.
            if (isAuthorizer)
            {
                return;
            }

            // Page 0 with PageSize int.MaxValue loads all of the user's own requests in one call,
            // so ownership can be checked by id.
            var ownRequests = await Proxies.CheckIn.GetPtoRequestsAsync(
                new TalleRex.EnterpriseServer.Base.Common.DataQueryOptions { PageIndex = 0, PageSize = int.MaxValue },
                currentUser.UserId);

            var ownIds = ownRequests.Data.Select(x => x.Id).ToList();
            // A single foreign id rejects the whole batch: with own ids {3,5} and requested {3,9},
            // the call throws because 9 is not owned.
            if (ids.Any(id => !ownIds.Contains(id)))
            {
                throw new ForbiddenAccessException(PeerPerm.PERM_VIEW_PTO_REQUEST_LIST);
            }
        }
    }
}
