/*
 * Serves authenticated HTTP POST endpoints for privileged access management (PAM) requests made by
 * the signed-in user. These cover creating a request, reading the default access duration and
 * eligible roles, counting pending requests, deciding whether the user may evaluate a request,
 * approving or rejecting it, revoking access, removing Entra group or role assignments, and
 * sending confirmation codes. Each action first resolves the caller through AuthorizedUser, then
 * forwards the work to a proxy service and maps the results with WebMapper. Integer return codes
 * from the proxies are turned into API exceptions by ApiExceptionHelper. Authorizer policy
 * settings come from UserSettingsService, and peer permissions come from PeerRoleService.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
    /// <summary>
    /// Each action is reached at api/Documentation/PrivilegedAccess/{action}, for example
    /// api/Documentation/PrivilegedAccess/CreatePamRequest, and only by authenticated callers.
    /// </summary>
    [ApiController]
    [Route("api/Documentation/[controller]/[action]")]
    [Authorize]
    public class PrivilegedAccessController
        : ControllerBaseExt, IPrivilegedAccessController
    {
        /// <summary>
        /// The settings service resolves AuthorizerPolicyUi settings, and the peer role service
        /// answers the permission questions used for pending-request counts.
        /// </summary>
        private UserSettingsService _settingsService;
        private readonly PeerRoleService _peerRoleService;

        public PrivilegedAccessController(
            IProxyProvider proxies,
            UserSettingsService settingsService,
            AuthorizedUserProvider authorizedUser,
            PeerRoleService peerRoleService)
            : base(proxies, authorizedUser)
        {
            _settingsService = settingsService;
            _peerRoleService = peerRoleService;
        }

        [HttpPost]
        public Task<CreatePamRequestResultUi> CreatePamRequest(CreatePamRequestData requestData)
        {
            // CreatePamRequest is not async, so a null body throws here at once rather than being
            // stored inside the returned task.
            ArgumentNullException.ThrowIfNull(requestData, nameof(requestData));
            return CreatePamRequestAsync(requestData);
        }

        private async Task<CreatePamRequestResultUi> CreatePamRequestAsync(CreatePamRequestData requestData)
        {
            var user = await AuthorizedUser.GetUser();
            // The client's AccessUserId is always overwritten with the signed-in user's id.
            requestData.AccessUserId = user.Id;
            // OrgItemIdForPim is set only when the user has a linked organization user. Otherwise
            // it keeps whatever value the client sent.
            var brilalinUser = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(user.Id);
            if (brilalinUser != null)
                requestData.OrgItemIdForPim = brilalinUser.ItemId;

            string currentAppUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            // The review page URL is built with the placeholder values replaceToken and replaceId.
            // These are then swapped, ignoring case, for the composite format slots {0} and {1},
            // so the stored URL carries the access token and customer id slots in that order.
            string path = UrlInfo.BuildUrl(Control.PrivilegedAccessRequestReview_Index, null, null, null, new QueryParams
            {
                {
                    QueryParam.PrivilegedAccessRequestReview_AccessTokenId,
                    "replaceToken"
                },
                { QueryParam.PrivilegedAccessRequestReview_CustomerId, "replaceId" }
            });

            path = path.Replace("replaceToken", "{0}", StringComparison.InvariantCultureIgnoreCase);

            path = path.Replace("replaceId", "{1}", StringComparison.InvariantCultureIgnoreCase);

            // The relative review path is joined to the portal's public base URL to form the
            // absolute ConfirmationPageUrl.
            requestData.ConfirmationPageUrl = StringHelper.CombineUrl(currentAppUrl, path);

            // The client IP is recorded with the request.
            requestData.UserIPAddress = HttpRequestHelper.GetClientIP(Request);

            // The UI request is mapped to the service DTO, sent, and the service result is mapped
            // back for the UI.
            var requestIn = WebMapper.ToCreatePAMRequestData(requestData);
            var requestOut = await Proxies.Organizations
                .CreatePrivilegedAccessManagementRequestAsync(requestIn);

            return WebMapper.ToCreatePamRequestResultUi(requestOut);
        }

        [HttpPost]
        public async Task<TimeToLiveUi> GetDefaultTimeToLiveHours()

        {
            var user = await AuthorizedUser.GetUser();

            // The authorize policy fetched for the user is passed together with the user id to
            // GetUserSettings, which yields the typed policy settings.
            var settings = await _settingsService
                .GetUserSettings<AuthorizerPolicyUi>(user.Id,
                    await Proxies.Documents.GetAuthorizePolicyAsync(user.Id));

            // The property pattern matches only a non-null PamAvailableHours. If either the
            // settings or the hours are null, OneHour is returned.
            return settings?.PamAvailableHours is { } hours
                ? hours
                : TimeToLiveUi.OneHour;
        }

        [HttpPost]
        public async Task<PamUserData> GetPrivilegedAccessManagementUser()
        {
            var user = await AuthorizedUser.GetUser();
            var userData = await Proxies.Organizations.GetPrivilegedAccessManagementUserDataAsync(user.Id);

            // Starting from an empty array means every eligible role name ends up null when the
            // user has no linked organization user.
            var directoryRoles = Array.Empty<DirectoryRoleUi>();
            var brilalinUser = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(user.Id);
            if (brilalinUser != null)
            {
                // Directory role templates are looked up through the linked organization user's
                // item id.
                var roles = await Proxies.MicrosoftOnline.GetDirectoryRoleTemplatesAsync(brilalinUser.ItemId);
                directoryRoles = WebMapper.ToArray<DirectoryRole, DirectoryRoleUi>(roles, WebMapper.ToDirectoryRoleUi);
            }

            var result = WebMapper.ToPamUserData(userData);

            if (result.UserEligibleRoles != null)
                foreach (var eligibleRole in result.UserEligibleRoles)
                {
                    // Template ids are matched case-insensitively. For example, an eligible role
                    // with PimEntraRoleId "ABC" matches template "abc" and takes its DisplayName.
                    // Roles with no matching template get a null name.
                    var role = Array.Find(directoryRoles, x => x.RoleTemplateId.EqualsCI(eligibleRole.PimEntraRoleId));
                    eligibleRole.PimEntraRoleName = role?.DisplayName;
                }

            return result;
        }

        [HttpPost]
        public async Task<PamResponseDataUi> GetPamResponseData(int customerId)
        {
            // The response data is fetched without the customer id. customerId is only used to
            // scope the pending count.
            var dataOut = await Proxies.Organizations
                .GetPamResponseDataAsync();

            var result = WebMapper.ToPamResponseDataUi(dataOut);

            // AllPendingCount is filled only when the service reports pending counting and the
            // user has the PamResult permission with All access. Otherwise it keeps its mapped
            // value.
            if (dataOut.CountsPendingRequests)
            {
                var user = await AuthorizedUser.GetUser();

                if (user != null && await _peerRoleService.HasPerm(user, PeerPerm.PamResult, RoleAccessTypeUi.All))
                    result.AllPendingCount = await CountPendingAccessRequests(user, customerId);
            }

            return result;
        }

        private async Task<int> CountPendingAccessRequests(UserInfo user, int customerId)
        {
            // The PamPending access level sets the submitter filter. With Own access, only the
            // user's own id is passed. With any other level, 0 is passed.
            var accessType = await _peerRoleService.GetPermAccess(user, PeerPerm.PamPending);

            int submittedBy = accessType == RoleAccessTypeUi.Own ? user.Id : 0;

            // A customer id equal to the user's own id, or to a peer's owner id, is reset to 0.
            // For example, a peer with OwnerId 42 asking for customer 42 queries with 0.
            if (customerId == user.Id || (user.IsPeer && customerId == user.OwnerId))
                customerId = 0;

            var data = await Proxies.Servers.GetAccessRequestsPagedAsync(
                string.Empty,
                string.Empty,
                string.Empty,
                0,
                1,
                submittedBy,
                1,
                0,
                default,
                default,
                customerId,
                0);

            // The result is the Count reported by the paged access-request response.
            return data.Count;
        }

        [HttpPost]
        public async Task<PamRequestData> GetPrivilegedAccessManagementRequestData(Guid accessToken)
        {
            var dataOut = await Proxies.Organizations
                .GetPrivilegedAccessManagementRequestDataAsync(accessToken);
            return WebMapper.ToPamRequestData(dataOut);
        }

        [HttpPost]
        public async Task RemoveUserPermissionsByGroupId(int groupId)
        {
            var user = await AuthorizedUser.GetUser();

            // The signed-in user's id is passed both as the affected user and as the acting user.
            int returnCode = await Proxies.Organizations
                .RemoveUserPermissionsToPAMAsync(user.Id, groupId, user.Id);

            if (ApiExceptionHelper.IsError(returnCode))
                throw ApiExceptionHelper.CreateApiException(returnCode);
        }

        [HttpPost]
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraGroupAssignment(string groupId,
            int pamRequestId)
        {
            var user = await AuthorizedUser.GetUser();
            var result = await Proxies.Organizations
                .RemoveUserEntraAccessAssignmentAsync(user.Id, groupId, pamRequestId, user.Id,
                    PimAccessItemType.Group);
            // The service's integer result is cast straight to the UI enum, so the numeric values
            // of the two enums must stay aligned.
            return (EntraAccessAssignmentRemovingTypeUi)result;
        }

        [HttpPost]
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraRoleAssignment(string roleId,
            int pamRequestId)
        {
            var user = await AuthorizedUser.GetUser();
            // This is the same removal call as for groups, distinguished only by
            // PimAccessItemType.DirectoryRole.
            var result = await Proxies.Organizations
                .RemoveUserEntraAccessAssignmentAsync(user.Id, roleId, pamRequestId, user.Id,
                    PimAccessItemType.DirectoryRole);
            return (EntraAccessAssignmentRemovingTypeUi)result;
        }

        [HttpPost]
        public async Task<bool> UserHaveAccessToEvaluatePAM(int customerId)
        {
            var user = await AuthorizedUser.GetUser();

            // A technical admin who is not a peer may always evaluate. Any other non-peer may not.
            if (user != null && user.Role == UserRole.AdminTechnical && !user.IsPeer)
            {
                return true;
            }

            if (!user.IsPeer)
            {
                return false;
            }

            int ownerId = user.OwnerId;

            // The peer belongs to the current customer when its owner is that customer.
            bool userIsCurrentCustomerPeer = ownerId == customerId;

            // Two policies are read: the peer owner's and the requested customer's.
            var ownerSettings = await _settingsService
                .GetUserSettings<AuthorizerPolicyUi>(user.Id,
                    await Proxies.Documents.GetAuthorizePolicyAsync(ownerId));

            var customerSettings = await _settingsService
                .GetUserSettings<AuthorizerPolicyUi>(user.Id,
                    await Proxies.Documents.GetAuthorizePolicyAsync(customerId));

            // Being listed as a PAM authorizer in the owner's policy grants access regardless of
            // the customer.
            if (ownerSettings != null && ownerSettings.PamAuthorizerPeer.Contains(user.Id))
            {
                return true;
            }

            if (customerSettings != null)
            {
                // When the customer names no PAM authorizers, the document authorizer list is used
                // instead, but only for a peer of that customer. For example, with document list
                // [7], user 7 owned by that customer gets true. If user 7 is owned by someone
                // else, the check falls through to the empty PAM list and the result is false.
                if (customerSettings.PamAuthorizerPeer.Length == 0)
                {
                    if (customerSettings.DocAuthorizerPeer.Length == 0)
                    {
                        return false;
                    }

                    if (userIsCurrentCustomerPeer)
                    {
                        return customerSettings.DocAuthorizerPeer.Contains(user.Id);
                    }
                }

                if (customerSettings.PamAuthorizerPeer.Contains(user.Id))
                {
                    return true;
                }
            }

            return false;
        }

        [HttpPost]
        public async Task EvaluateUserPermissionsToPAM(Guid accessToken, bool approve, string comment)
        {
            var user = await AuthorizedUser.GetUser();

            // The approval decision, the comment, the evaluator's id and the client IP are all
            // passed to the service. A failing return code becomes an API exception.
            int returnCode = await Proxies.Organizations
                .EvaluateUserPermissionsToPAMAsync(accessToken, approve, comment, user.Id, default,
                    HttpRequestHelper.GetClientIP(Request));

            if (ApiExceptionHelper.IsError(returnCode))
                throw ApiExceptionHelper.CreateApiException(returnCode);
        }

        [HttpPost]
        public async Task RevokePamAccess(Guid accessToken)
        {
            var user = await AuthorizedUser.GetUser();
            // The signed-in user is recorded as the one revoking, and an error code is raised as
            // an API exception.
            int returnCode = await Proxies.Organizations.RevokePamAccessAsync(accessToken, user.Id);
            if (ApiExceptionHelper.IsError(returnCode))
                throw ApiExceptionHelper.CreateApiException(returnCode);
        }

        [HttpPost]
        public async Task SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy)
        {
            // The signed-in user is the updater, whatever id the client names.
            var user = await AuthorizedUser.GetUser();
            await Proxies.Organizations.SetPamCurrentAccessStatusRevokedAsync(requestId, user.Id);
        }


        [HttpPost]
        public async Task SendPrivilegedAccessCreationConfirmCode(DocAccessRequestConfirmType type, Guid requestId)
        {
            var user = await AuthorizedUser.GetUser();

            // Email and SMS confirmations use user.UserId rather than user.Id. None sends nothing
            // and yields 0. Any other type throws.
            int returnCode = type switch
            {
                DocAccessRequestConfirmType.Email => await Proxies.Organizations.SendPrivilegedAccessCreationConfirmEmailAsync(
                    requestId, user.UserId),
                DocAccessRequestConfirmType.Sms => await Proxies.Organizations.SendPrivilegedAccessCreationConfirmSmsAsync(
                    requestId, user.UserId),
                DocAccessRequestConfirmType.None => 0,

                _ => throw new Exception($"Request Confirm Type '{type}' not supported.")
            };

            if (ApiExceptionHelper.IsError(returnCode))
                throw ApiExceptionHelper.CreateApiException(returnCode);
        }
    }
}
