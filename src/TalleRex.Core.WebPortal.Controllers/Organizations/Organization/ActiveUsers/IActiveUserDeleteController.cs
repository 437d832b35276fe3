namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUserDeleteController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUserDeleteController
    {
        Task DeleteUser(OrgUserDeletionModel userDeletionModel);

        Task<OrgUserDeletionOptions> GetOptions(int orgItemId, int packageId, int accountId);

        Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, OrganizationLocationsUi orgLocation);

        Task<ExchangeAccountUi[]> GetExchangeAccounts(int orgItemId);

        Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int accountId);

        Task<ExchangeOnlineEmailAddressUi[]> GetExchangeOnlineEmailAddresses(int orgItemId, string primaryEmailAddress);

        Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId);

        Task<EODistributionGroupRow[]> GetExchangeOnlineDistributionLists(int orgItemId);

        Task<string[]> GetOneDriveUserNames(int orgItemId, int excludedAccountId);

        Task<O365OneDriveInfoUi> GetOneDriveInfo(int orgItemId, int accountId);

        Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId);
    }
}
