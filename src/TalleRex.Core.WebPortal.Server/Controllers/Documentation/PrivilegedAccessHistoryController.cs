/*
 * Serves two paged audit-history tables over POST: privileged access requests and the actions
 * taken by access users. Each action resolves the signed-in user, requires view access to audit
 * logs, asks a server proxy for one page of results and maps the returned items into UI rows
 * alongside the total count. The request-history action also limits results to the caller's own
 * requests when the caller lacks request-management access. It translates the client's column and
 * sort names through a fixed set of names before passing them on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
    [ApiController]
    [Authorize]
    [Route("api/Documentation/[controller]/[action]")]
    public class PrivilegedAccessHistoryController : ControllerBaseExt, IPrivilegedAccessHistoryController
    {
        /// <summary>
        /// Role service used on every call to look up the caller's access level for a given
        /// permission.
        /// </summary>
        private readonly PeerRoleService _peerRoleService;

        public PrivilegedAccessHistoryController(
            IProxyProvider proxies, 
            PeerRoleService peerRoleService, 
            AuthorizedUserProvider authorizedUser) 
            : base(proxies, authorizedUser)
        {
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public async Task<TablePagedDataUi<PamRequestHistoryRow>> GetPamRequestsHistory(PamRequestsHistoryPagedFilter filter)
        {
            // A missing user is rejected before any permission lookup.
            var user = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
            // Stays 0 unless the caller lacks management permission below.
            var userId = 0;

            var viewAccessType = await _peerRoleService.GetPermAccess(user, PeerPerm.ViewAuditLogsUserRequests);
            if (viewAccessType == RoleAccessTypeUi.None)
            {
                throw new ForbiddenAccessException(PeerPerm.ViewAuditLogsUserRequests);
            }

            // View permission alone is enough to reach this point; without management permission,
            // the caller's own id is sent as the user filter.
            var managementAccessType = await _peerRoleService.GetPermAccess(user, PeerPerm.UserPamRequestsManagement);
            if (managementAccessType == RoleAccessTypeUi.None)
            {
                userId = user.Id;
            }

            // A customer filter naming the caller, or, for a peer, the caller's owner, is sent as
            // 0 instead of that id.
            var customerId = filter.CustomerId;
            if (customerId == user.Id || (user.IsPeer && customerId == user.OwnerId))
            {
                customerId = 0;
            }

            // The column and order strings are translated first; unrecognised names arrive at the
            // server as empty strings.
            var accessRequestsPaged = await Proxies.Servers.GetAccessRequestsPagedAsync(
                ConvertRequestHistoryColumn(filter.FilterColumn),
                filter.FilterValue,
                ConvertRequestHistoryOrderBy(filter.OrderBy),
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize,
                userId,
                filter.AccessStatusId,
                filter.CurrentAccessStatusId,
                filter.DateFrom,
                filter.DateTo,
                customerId,
                filter.RequestTypeId);

            var rows = accessRequestsPaged.Items.ToArray(WebMapper.ToPamRequestHistoryRow);
            // Total is the server's full match count, while Data holds only the requested page.
            return new TablePagedDataUi<PamRequestHistoryRow>
            {
                Total = accessRequestsPaged.Count,
                Data = rows
            };
        }

        /// <summary>
        /// Builds a sort clause from "column [direction]". For example, "Requested asc" becomes
        /// "ItemName ASC", "CreatedDate" becomes "CreatedDate", and "CreatedDate up" or "Foo DESC"
        /// become empty. Any parts after the second are ignored.
        /// </summary>
        private string ConvertRequestHistoryOrderBy(string orderBy)
        {
            if (string.IsNullOrEmpty(orderBy))
            {
                return string.Empty;
            }

            // Splits on single spaces, so "CreatedDate  DESC" with two spaces yields an empty
            // second part and is rejected.
            var parts = orderBy.Split(' ');
            var column = ConvertRequestHistoryColumn(parts[0]);
            if (string.IsNullOrEmpty(column))
            {
                return string.Empty;
            }

            if (parts.Length > 1)
            {
                var sortOrder = parts[1].ToUpperInvariant();
                // Only ASC or DESC, in any letter case, is accepted, and it is emitted in upper
                // case.
                if (sortOrder != "ASC" && sortOrder != "DESC")
                {
                    return string.Empty;
                }

                return $"{column} {sortOrder}";
            }

            return column;
        }

        /// <summary>
        /// Maps a client column name to a server column name. Each listed name maps to itself,
        /// except Requested, which maps to ItemName. Any other value, including null, gives an
        /// empty string.
        /// </summary>
        private string ConvertRequestHistoryColumn(string column)
        {
            return column switch
            {
                nameof(AccessRequestHistoryItem.CustomerUsername) => nameof(AccessRequestHistoryItem.CustomerUsername),
                nameof(AccessRequestHistoryItem.AccessUserUsername) => nameof(AccessRequestHistoryItem.AccessUserUsername),
                nameof(AccessRequestHistoryItem.AccessUserEmail) => nameof(AccessRequestHistoryItem.AccessUserEmail),
                nameof(AccessRequestHistoryItem.AccessUserPAMIdentity) => nameof(AccessRequestHistoryItem.AccessUserPAMIdentity),
                nameof(AccessRequestHistoryItem.TimeToLeave) => nameof(AccessRequestHistoryItem.TimeToLeave),
                nameof(AccessRequestHistoryItem.ReasonForElevation) => nameof(AccessRequestHistoryItem.ReasonForElevation),
                nameof(AccessRequestHistoryItem.AccessStatus) => nameof(AccessRequestHistoryItem.AccessStatus),
                nameof(AccessRequestHistoryItem.CurrentAccessStatus) => nameof(AccessRequestHistoryItem.CurrentAccessStatus),
                nameof(AccessRequestHistoryItem.IPAddress) => nameof(AccessRequestHistoryItem.IPAddress),
                nameof(AccessRequestHistoryItem.CreatedDate) => nameof(AccessRequestHistoryItem.CreatedDate),
                nameof(AccessRequestHistoryItem.UpdatedDate) => nameof(AccessRequestHistoryItem.UpdatedDate),
                nameof(AccessRequestHistoryItem.Comment) => nameof(AccessRequestHistoryItem.Comment),
                nameof(AccessRequestHistoryItem.RequestType) => nameof(AccessRequestHistoryItem.RequestType),
                nameof(PamRequestHistoryRow.Requested) => nameof(AccessRequestHistoryItem.ItemName),
                _ => string.Empty
            };
        }

        /// <summary>
        /// Needs only view permission. Unlike the request history, the filter column, order and
        /// user id are passed to the server exactly as the client sent them.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<PamUserActionsHistoryRow>> GetPamUserActionsHistory(PamActionsHistoryPagedFilter filter)
        {
            var user = await AuthorizedUser.GetUser();
            var accessType = await _peerRoleService.GetPermAccess(user ?? throw new UnauthorizedAccessException(), PeerPerm.ViewAuditLogsUserRequests);
            if (accessType == RoleAccessTypeUi.None)
            {
                throw new ForbiddenAccessException(PeerPerm.ViewAuditLogsUserRequests);
            }

            var pamLogsPaged = await Proxies.Servers.GetPAMAccessUserActionsHistoryPagedAsync(
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy,
                TablePagedFilterHelper.StartRow(filter),
                filter.PageSize,
                filter.UserId,
                filter.ActionId);

            // As with request history, the count is the total across all pages, not the length of
            // this page.
            var rows = pamLogsPaged.Items.ToArray(WebMapper.ToPamUserActionsHistoryRow);
            return new TablePagedDataUi<PamUserActionsHistoryRow>
            {
                Total = pamLogsPaged.Count,
                Data = rows
            };
        }
    }
}
