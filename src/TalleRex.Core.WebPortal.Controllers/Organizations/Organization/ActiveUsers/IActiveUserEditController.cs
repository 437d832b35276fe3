namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUserEditController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUserEditController
    {
        Task<string> GetActiveUserDisplayName(int orgItemId, int accountId);

        Task<OrgUserEditModel> GetActiveUser(int orgItemId, int accountId, int packageId);

        Task<bool> ExternalEmailAddressEnabled(int orgItemId, int accountId, bool isO365Account, ExchangeAccountType accountType);

        Task<OrgUserDetailModel> ApplyLocation(int orgItemId, int locationId);

        Task<string> RenewPasswordForUser(int accountId, int orgItemId, int packageId);

        Task<OrgUserPasswordChangeResult> SetUserPassword(OrgUserPasswordChangeModel model);

        Task<OrgUserEditModel> CancelPasswordRequestReminder(int accountId, OrgUserEditModel user);

        Task<OrgUserEditModel> SetUserPrincipalName(int orgItemId, int accountId, OrgUserEditModel userEditModel);

        Task<OrgUserEditModel> SaveSettings(OrgUserEditModel model);

        Task<AuthOtpSetupUi?> GetAuthOtpSetup(int orgItemId, int accountId);

        Task<bool> SetAuthOtpSetup(int orgItemId, int accountId, string? secret, int? confirmCode);

        Task ResetAuthOtpSetup(int orgItemId, int accountId);

        Task<bool> HasAuthOtp(int orgItemId, int accountId);

        Task RevokeUserSessions(int orgItemId, int accountId);

        Task RemoveUserMobileDevices(int orgItemId, int accountId);

        Task RemoveUserFromAllGroups(int orgItemId, int accountId);

        Task<bool?> IsAuthenticatorAvailable(int orgItemId, int accountId);

        Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId);

        Task<ActiveUsersVerificationResultUi> LastVerificationSecondsAgo(int orgItemId, int accountId);

        Task<ActiveUsersVerificationResultUi[]> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds);

        Task<int> ScheduleOrgUserDeferredOnOff(int orgItemId, int accountId, DateTime scheduleDate, bool activate);

        Task CancelScheduledOrgUserDeferredOnOff(int accountId);

        Task<OrganizationUserUi[]> GetMigrationDestinationUsers(int orgItemId);
    }
}
