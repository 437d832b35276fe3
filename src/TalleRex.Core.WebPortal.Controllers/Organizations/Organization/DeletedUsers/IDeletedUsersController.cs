namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers
{
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's DeletedUsersController, called by the client through its proxy.
    /// </summary>
    public interface IDeletedUsersController
    {
        Task<TablePagedDataUi<OrganizationDeletedUserRow>> GetDeletedUsers(DataQueryOptionsUi dataQueryOptions, int orgItemId);

        Task<OrganizationDeletedUserRow[]> GetDeletedUsersAll(int orgItemId);

        Task DeleteUser(int orgItemId, int accountId);

        Task<string> GetLinkToOneDrive(int orgItemId, string userPrincipalName);

        Task<int> GetDeletedUsersCount(int orgItemId);

        Task<int> GetDisabledUsersCount(int orgItemId);

        Task<bool> IsUserRestorable(int orgItemId, int accountId);

        Task<bool> IsRestoreInProgress(int accountId);

        Task<LicenseRestoreMatchUi[]> MatchLicensesForRestore(int orgItemId, int accountId);

        Task<bool> IsSeatPurchaseRequired(int orgItemId);

        Task<string[]> GetOffersWithLicenseOperationInProgress(int orgItemId, string[] offerIds);

        Task RestoreUser(int orgItemId, int accountId, string[] selectedLicenseOfferIds, bool confirmBillableSeats, string restoredAccountLink);
    }
}
