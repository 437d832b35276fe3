/*
 * Implements the privileged-access controller interface on the client, mapping each member to one
 * call of the inherited Post helper with a route under Documentation/PrivilegedAccess. Arguments
 * travel in one of three body shapes: a single value posted as is (an int, a Guid or a data
 * object), an anonymous object built from several parameters, or an empty anonymous object when
 * the method takes none. Methods returning a plain Task use the untyped Post, and the rest name
 * their result type. Each member has a second overload that adds an optional cancellation token
 * and timeout and passes them on with the same route and body.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    public class PrivilegedAccessProxy : ProxyBase<IPrivilegedAccessController>, IPrivilegedAccessController
    {
        public PrivilegedAccessProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The request data object is posted unchanged as the body, and the reply is read as
        /// CreatePamRequestResultUi.
        /// </summary>
        public async Task<CreatePamRequestResultUi> CreatePamRequest(CreatePamRequestData requestData) => await Post<CreatePamRequestResultUi>("Documentation/PrivilegedAccess/CreatePamRequest", requestData);
        public async Task<CreatePamRequestResultUi> CreatePamRequest(CreatePamRequestData requestData, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<CreatePamRequestResultUi>("Documentation/PrivilegedAccess/CreatePamRequest", requestData, cancellationToken, timeout);
        /// <summary>
        /// These two parameterless getters send new { } as the body, which lets them use the same
        /// Post call as the other members.
        /// </summary>
        public async Task<TimeToLiveUi> GetDefaultTimeToLiveHours() => await Post<TimeToLiveUi>("Documentation/PrivilegedAccess/GetDefaultTimeToLiveHours", new { });
        public async Task<TimeToLiveUi> GetDefaultTimeToLiveHours(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<TimeToLiveUi>("Documentation/PrivilegedAccess/GetDefaultTimeToLiveHours", new { }, cancellationToken, timeout);
        public async Task<PamUserData> GetPrivilegedAccessManagementUser() => await Post<PamUserData>("Documentation/PrivilegedAccess/GetPrivilegedAccessManagementUser", new { });
        public async Task<PamUserData> GetPrivilegedAccessManagementUser(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PamUserData>("Documentation/PrivilegedAccess/GetPrivilegedAccessManagementUser", new { }, cancellationToken, timeout);
        /// <summary>
        /// The untyped Post gives the caller only completion of the task and no value. Here the
        /// group id is an int posted alone, unlike the string groupId bundled with pamRequestId in
        /// the next pair.
        /// </summary>
        public async Task RemoveUserPermissionsByGroupId(int groupId) => await Post("Documentation/PrivilegedAccess/RemoveUserPermissionsByGroupId", groupId);
        public async Task RemoveUserPermissionsByGroupId(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Documentation/PrivilegedAccess/RemoveUserPermissionsByGroupId", groupId, cancellationToken, timeout);
        /// <summary>
        /// The anonymous object takes its property names from the parameters, so renaming groupId
        /// or pamRequestId renames the posted fields. The role variant below has the same shape
        /// with roleId.
        /// </summary>
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraGroupAssignment(string groupId, int pamRequestId) => await Post<EntraAccessAssignmentRemovingTypeUi>("Documentation/PrivilegedAccess/RemoveUserEntraGroupAssignment", new { groupId, pamRequestId });
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraGroupAssignment(string groupId, int pamRequestId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<EntraAccessAssignmentRemovingTypeUi>("Documentation/PrivilegedAccess/RemoveUserEntraGroupAssignment", new { groupId, pamRequestId }, cancellationToken, timeout);
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraRoleAssignment(string roleId, int pamRequestId) => await Post<EntraAccessAssignmentRemovingTypeUi>("Documentation/PrivilegedAccess/RemoveUserEntraRoleAssignment", new { roleId, pamRequestId });
        public async Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraRoleAssignment(string roleId, int pamRequestId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<EntraAccessAssignmentRemovingTypeUi>("Documentation/PrivilegedAccess/RemoveUserEntraRoleAssignment", new { roleId, pamRequestId }, cancellationToken, timeout);
        /// <summary>
        /// Posts the customer id alone and reads the reply as bool. GetPamResponseData further down
        /// posts the same kind of value to a different route.
        /// </summary>
        public async Task<bool> UserHaveAccessToEvaluatePAM(int customerId) => await Post<bool>("Documentation/PrivilegedAccess/UserHaveAccessToEvaluatePAM", customerId);
        public async Task<bool> UserHaveAccessToEvaluatePAM(int customerId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<bool>("Documentation/PrivilegedAccess/UserHaveAccessToEvaluatePAM", customerId, cancellationToken, timeout);
        /// <summary>
        /// The Guid access token keys this call, EvaluateUserPermissionsToPAM and RevokePamAccess.
        /// Only the evaluate call bundles the token with other fields.
        /// </summary>
        public async Task<PamRequestData> GetPrivilegedAccessManagementRequestData(Guid accessToken) => await Post<PamRequestData>("Documentation/PrivilegedAccess/GetPrivilegedAccessManagementRequestData", accessToken);
        public async Task<PamRequestData> GetPrivilegedAccessManagementRequestData(Guid accessToken, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PamRequestData>("Documentation/PrivilegedAccess/GetPrivilegedAccessManagementRequestData", accessToken, cancellationToken, timeout);
        /// <summary>
        /// approve and comment travel with the token in one anonymous object, and nothing comes
        /// back beyond completion of the task.
        /// </summary>
        public async Task EvaluateUserPermissionsToPAM(Guid accessToken, bool approve, string comment) => await Post("Documentation/PrivilegedAccess/EvaluateUserPermissionsToPAM", new { accessToken, approve, comment });
        public async Task EvaluateUserPermissionsToPAM(Guid accessToken, bool approve, string comment, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Documentation/PrivilegedAccess/EvaluateUserPermissionsToPAM", new { accessToken, approve, comment }, cancellationToken, timeout);
        /// <summary>
        /// The enum value and the Guid are sent as properties named type and requestId. Here
        /// requestId is a Guid, while SetPamCurrentAccessStatusRevoked takes an int requestId.
        /// </summary>
        public async Task SendPrivilegedAccessCreationConfirmCode(DocAccessRequestConfirmType type, Guid requestId) => await Post("Documentation/PrivilegedAccess/SendPrivilegedAccessCreationConfirmCode", new { type, requestId });
        public async Task SendPrivilegedAccessCreationConfirmCode(DocAccessRequestConfirmType type, Guid requestId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Documentation/PrivilegedAccess/SendPrivilegedAccessCreationConfirmCode", new { type, requestId }, cancellationToken, timeout);
        public async Task<PamResponseDataUi> GetPamResponseData(int customerId) => await Post<PamResponseDataUi>("Documentation/PrivilegedAccess/GetPamResponseData", customerId);
        public async Task<PamResponseDataUi> GetPamResponseData(int customerId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PamResponseDataUi>("Documentation/PrivilegedAccess/GetPamResponseData", customerId, cancellationToken, timeout);
        /// <summary>
        /// Posts only the token, whereas SetPamCurrentAccessStatusRevoked sends an int request id
        /// with updatedBy, so the two identify a request by different keys.
        /// </summary>
        public async Task RevokePamAccess(Guid accessToken) => await Post("Documentation/PrivilegedAccess/RevokePamAccess", accessToken);
        public async Task RevokePamAccess(Guid accessToken, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Documentation/PrivilegedAccess/RevokePamAccess", accessToken, cancellationToken, timeout);
        public async Task SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy) => await Post("Documentation/PrivilegedAccess/SetPamCurrentAccessStatusRevoked", new { requestId, updatedBy });
        public async Task SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Documentation/PrivilegedAccess/SetPamCurrentAccessStatusRevoked", new { requestId, updatedBy }, cancellationToken, timeout);
    }
}
