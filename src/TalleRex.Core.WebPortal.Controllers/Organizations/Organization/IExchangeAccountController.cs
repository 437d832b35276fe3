namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeAccountController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeAccountController
    {
        Task<OrganizationUserMemberOfResponse> GetOrganizationUserMemberOf(int orgItemId, int accountId, int packageId);

        Task SaveOrganizationUserMemberOf(SaveOrganizationUserMemberOfRequest request);

        Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountOptions options);

        Task<int> GetAccountsCount(int itemId, ExchangeAccountType? accountType = null);

        Task<int> GetOrganizationUsersCount(int itemId);

        Task<int> GetOrganizationActiveUsersCount(int itemId);
    }
}
