namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Demo;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUsersIndexController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUsersIndexController
    {
        Task<OrganizationUsersDto> GetUsers(RequestData requestData, int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds);

        Task<UsersWithAdditionalFiltersUi> GetAllUsersWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds, string department, string jobTitle);

        Task<OrganizationUsersDto> GetAllUsersDtoWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds);

        Task<OrganizationUserUi[]> GetUsersAll(int orgItemId, string userStatus, int locationForFilter);

        Task<ServiceLevelUi> GetServiceLevel(int levelId, int packageId);

        Task<ServiceLevelUi[]> GetServiceLevels(int packageId);

        Task<ActiveUsersIconResultUi[]> GetExchangeOnlineIconsBatch(OrganizationUserUi[] users);

        Task<string> GetOffice356Icon(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount);

        Task<IconModelUi> GetOffice356IconModel(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount);

        Task<ActiveUsersOffice365LicensesResultUi[]> GetOffice365LicensesBatch(int packageId, int orgItemId, OrganizationUserUi[] users);

        Task<string> GetOneDriveUsageIcon(int orgItemId, OrganizationUserUi user);

        Task<IconModelUi> GetOneDriveUsageIconModel(int orgItemId, OrganizationUserUi user);

        Task<ActiveUsersIconResultUi[]> GetOneDriveUsageIconsBatch(int orgItemId, OrganizationUserUi[] users);

        Task<ActiveUsersConnectorLicensesResultUi[]> GetConnectorLicenseIconsBatch(int packageId, int orgItemId, OrganizationUserUi[] users);

        Task<OrganizationUserStateUi> GetDisplayNameContent(int accountId, int packageId, int orgItemId);

        Task<ActiveUsersDisplayNameResultUi[]> GetDisplayNameContentBatch(int packageId, int orgItemId, int[] accountIds);

        Task<string> GetExchangeOnPremiseIcon(int accountId, int packageId, int orgItemId);

        Task<IconModelUi> GetExchangeOnPremiseIconModel(int accountId, int packageId, int orgItemId);

        Task<ActiveUsersIconResultUi[]> GetExchangeOnPremiseIconsBatch(int packageId, int orgItemId, int[] accountIds);

        Task<string> GetPasswordResetIcon(OrganizationUserUi user);

        Task<OrgUserArchivingOptions> GetUserArchivingOptions(int accountId);

        Task<bool> IsUserCreationCompleted(int itemId, int accountId);

        Task<bool> IsUserRisky(int orgItemId, int accountId);

        Task<int> GetOrganizationUserRiskyTicketId(int orgItemId, int accountId);

        Task<ActiveUsersRiskyTicketResultUi[]> GetOrganizationUserRiskyTicketIdsBatch(int orgItemId, int[] accountIds);

        Task<TablePagedDataUi<PendingActiveUserRequestUi>> GetPendingActiveUserRequests(int organizationId, DataQueryOptionsUi queryOptions);

        Task<ActiveUserRequestDetailsUi> GetActiveUserRequestById(int requestId);

        Task<bool> IsPendingActiveUserRequestsEnabled();

        Task ApproveActiveUserRequest(int requestId);

        Task RejectActiveUserRequest(int requestId, string rejectionReason);
    }
}
