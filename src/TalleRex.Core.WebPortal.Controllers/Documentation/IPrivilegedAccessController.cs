namespace TalleRex.Core.WebPortal.Controllers.Documentation
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's PrivilegedAccessController, called by the client through its proxy.
    /// </summary>
    public interface IPrivilegedAccessController
    {
        Task<CreatePamRequestResultUi> CreatePamRequest(CreatePamRequestData requestData);

        Task<TimeToLiveUi> GetDefaultTimeToLiveHours();

        Task<PamUserData> GetPrivilegedAccessManagementUser();

        Task RemoveUserPermissionsByGroupId(int groupId);

        Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraGroupAssignment(string groupId, int pamRequestId);

        Task<EntraAccessAssignmentRemovingTypeUi> RemoveUserEntraRoleAssignment(string roleId, int pamRequestId);

        Task<bool> UserHaveAccessToEvaluatePAM(int customerId);

        Task<PamRequestData> GetPrivilegedAccessManagementRequestData(Guid accessToken);

        Task EvaluateUserPermissionsToPAM(Guid accessToken, bool approve, string comment);

        Task SendPrivilegedAccessCreationConfirmCode(DocAccessRequestConfirmType type, Guid requestId);

        Task<PamResponseDataUi> GetPamResponseData(int customerId);

        Task RevokePamAccess(Guid accessToken);

        Task SetPamCurrentAccessStatusRevoked(int requestId, int updatedBy);
    }
}
