namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's AzureGuestUsersController, called by the client through its proxy.
    /// </summary>
    public interface IAzureGuestUsersController
    {
        Task<TablePagedDataUi<GuestUserUi>> GetGuestUsersPaged(GuestUsersTablePagedFilter filter);

        Task InviteGuestUser(int orgItemId, InviteGuestUserUi guestUser);

        Task<EditGuestUserUi> GetGuestUser(int orgItemId, Guid objectId);

        Task UpdateGuestUserExpirationTime(int orgItemId, Guid objectId, int expirationTimeInDays);

        Task RemoveGuestUser(int orgItemId, string userPrincipalName, Guid objectId);

        Task<string> GetGuestUsersRedirectPage(int orgItemId);

        Task SetGuestUserDisplayName(int itemId, string objectId, string displayName);

        Task SetGuestUserState(int orgItemId, string userPrincipalName, Guid objectId, bool disable);

        Task<BulkResult[]> DeleteGuestUsers(GuestUserUi[] selectedUsers, int orgItemId);

        Task<BulkResult[]> DisableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId);

        Task<BulkResult[]> EnableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId);

        Task<ReportScheduleModel> GetGuestUsersReportScheduleTask(int orgItemId, int packageId);

        Task SendGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model);

        Task SaveScheduleGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model);
    }
}
