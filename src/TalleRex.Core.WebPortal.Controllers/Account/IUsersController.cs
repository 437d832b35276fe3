namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Auth;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's UsersController, called by the client through its proxy.
    /// </summary>
    public interface IUsersController
    {
        Task<UserEditModel> GetCurrentUserInfo();

        Task<UserUi> GetUserInfo(int? userId = null);

        Task<UserUi> GetUserInfoIfAvailable(int? userId);

        Task<UserTableRow[]> GetCustomersAll(int? userId, bool includeChildCustomers = false);

        Task<int> AddCustomer(UserCreationModel user);

        Task<PasswordPolicy> GetPasswordPolicy(int? userId);

        Task<int[]> GetPackageIdsNoRecurse(int userId);

        Task<List<ResellerRow>> GetResellers();

        Task UpdateUserAccount(UserEditModel model, bool usePeerMethod, bool isLoggedUser);

        Task ChangeUserPassword(int userId, string password);

        Task<string> GetExternalLoginIdentity(ExternalLoginTypeUi externalLoginType, int userId);

        Task DissociateExternalLogin(ExternalLoginTypeUi externalLoginType, int userId);

        Task DissociateExternalLoginForced(ExternalLoginTypeUi externalLoginType, int userId);

        Task BindPeerToOrgUser(int accountId, int? peerId);

        Task<int?> GetLinkedPeerIdByOrgUserAccountId(int accountId);

        Task<RoleAccessTypeUi> GetRoleAccessToTwoFactorAuth();

        Task<bool> ConfirmAuthOtp(int? code);

        Task<AuthOtpSetupUi> GetAuthOtpSetup(int userId);

        Task<bool> SetAuthOtpSetup(int userId, string secret, int? code);

        Task ResetAuthOtpSetup(int userId);

        Task<bool> IsTwoFactorProviderRequired(int userId);

        Task<string> GetUserImage(int userId);

        Task<string> GetCurrentUserImage();

        Task<UserUi> GetEffectiveUser();

        Task DeleteUser(UserDeletionOptions userDeletionOptions);

        Task<UserDeletingSummaryUi> GetUserDeletingSummary(int userId);

        Task<bool> IsPeerOrgUser(int peerId);

        Task<int[]> GetPeerOrgUserIds(int userId);

        Task<int> GetUsersCount(int ownerId, UserRoleUi userRoleUi);

        Task<int> GetPeersCount(int ownerId);

        Task<bool> GetDocumentationEnableOverrideAuthorizerPeerForOrg(int userId);

        Task<bool> HasPeerAccessToAuthorizerSettings();

        Task<bool> HasPeerEditAccessToAuthorizerSettings();

        Task<bool> HasUserAccessToPAMHistory(int userId);

        Task<string> GetUserRateType(int peerId);

        Task<bool> IsUserStatusChangeTaskScheduled(int userId);

        Task SaveLastSelectedTenant(int selectedUserId);

        Task<int> GetLastSelectedTenant();

        Task<string> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId);

        Task<AiApiKeyMetadataUi?> GetAiApiKeyMetadata(int userId);

        Task<string> GenerateAiApiKey(int userId, DateTime? validTo);

        Task RevokeAiApiKey(int userId);

        Task<TablePagedDataUi<SecurityComplianceDataColumnUi>> GetSecurityComplianceDataColumns(DataQueryOptionsUi dataQueryOptionsUi);

        Task<SecurityComplianceDataColumnUi> GetSecurityComplianceDataColumn(int id);

        Task UpdateSecurityComplianceDataColumn(SecurityComplianceDataColumnUi securityComplianceDataColumnUi);

        Task<SecurityComplianceDataColumnValueSnapshotUi[]> GetSecurityComplianceDataColumnValuesSnapshot(int orgItemId);
    }
}
