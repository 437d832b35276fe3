using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Client proxy for IExchangeAccountController. Methods that take several identifiers bundle them
/// into an anonymous object whose member names become the JSON property names. For example,
/// renaming the local accountId would change the posted key and break the server's binding.
/// </summary>
public class ExchangeAccountProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IExchangeAccountController>(httpClientFactory, navigationManager), IExchangeAccountController
{
    /// <summary>
    /// GetOrganizationUserMemberOf
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="packageId"></param>
    /// <returns></returns>
    public async Task<OrganizationUserMemberOfResponse> GetOrganizationUserMemberOf(int orgItemId, int accountId, int packageId)
        => await Post<OrganizationUserMemberOfResponse>("Organizations/Organization/ExchangeAccount/GetOrganizationUserMemberOf", new{orgItemId,accountId,packageId});

    /// <summary>
    /// GetOrganizationUserMemberOf
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="packageId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<OrganizationUserMemberOfResponse> GetOrganizationUserMemberOf(int orgItemId, int accountId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationUserMemberOfResponse>("Organizations/Organization/ExchangeAccount/GetOrganizationUserMemberOf", new{orgItemId,accountId,packageId}, cancellationToken, timeout);

    /// <summary>
    /// SaveOrganizationUserMemberOf
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task SaveOrganizationUserMemberOf(SaveOrganizationUserMemberOfRequest request)
        => await Post("Organizations/Organization/ExchangeAccount/SaveOrganizationUserMemberOf", request);

    /// <summary>
    /// SaveOrganizationUserMemberOf
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task SaveOrganizationUserMemberOf(SaveOrganizationUserMemberOfRequest request, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ExchangeAccount/SaveOrganizationUserMemberOf", request, cancellationToken, timeout);

    /// <summary>
    /// GetAccounts
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountOptions options)
        => await Post<ExchangeAccountUi[]>("Organizations/Organization/ExchangeAccount/GetAccounts", new{orgItemId,options});

    /// <summary>
    /// GetAccounts
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="options"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountOptions options, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountUi[]>("Organizations/Organization/ExchangeAccount/GetAccounts", new{orgItemId,options}, cancellationToken, timeout);

    /// <summary>
    /// GetAccountsCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="accountType"></param>
    /// <returns></returns>
    public async Task<int> GetAccountsCount(int itemId, ExchangeAccountType? accountType = null)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetAccountsCount", new{itemId,accountType});

    /// <summary>
    /// GetAccountsCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="accountType"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<int> GetAccountsCount(int itemId, ExchangeAccountType? accountType, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetAccountsCount", new{itemId,accountType}, cancellationToken, timeout);

    /// <summary>
    /// GetOrganizationUsersCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public async Task<int> GetOrganizationUsersCount(int itemId)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetOrganizationUsersCount", itemId);

    /// <summary>
    /// GetOrganizationUsersCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<int> GetOrganizationUsersCount(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetOrganizationUsersCount", itemId, cancellationToken, timeout);

    /// <summary>
    /// GetOrganizationActiveUsersCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public async Task<int> GetOrganizationActiveUsersCount(int itemId)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetOrganizationActiveUsersCount", itemId);

    /// <summary>
    /// GetOrganizationActiveUsersCount
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<int> GetOrganizationActiveUsersCount(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/ExchangeAccount/GetOrganizationActiveUsersCount", itemId, cancellationToken, timeout);

}
