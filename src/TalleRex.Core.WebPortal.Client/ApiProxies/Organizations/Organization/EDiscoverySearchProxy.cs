/*
 * Client-side implementation of IEDiscoverySearchController that checks whether a search is
 * running for an account, starts a search and reads the current user's e-mail. Each call is a POST
 * to a route under Organizations/Organization/EDiscoverySearch through the Post helpers inherited
 * from ProxyBase. Every operation has a plain overload and one that also forwards a nullable
 * cancellation token and timeout, and both send the same route and payload.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// The payload shape depends on how many arguments a method takes. IsEDiscoverySearchInProgress
/// posts the bare accountId. StartEDiscoverySearch wraps its four arguments in an anonymous object
/// whose member names are the parameter names. GetCurrentUserEmail takes no arguments and posts an
/// empty anonymous object, new{}. StartEDiscoverySearch uses the non-generic Post and returns no
/// result, so awaiting it only tells the caller that the call has finished.
/// </summary>
public class EDiscoverySearchProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IEDiscoverySearchController>(httpClientFactory, navigationManager), IEDiscoverySearchController
{
    /// <summary>
    /// IsEDiscoverySearchInProgress
    /// </summary>
    /// <param name="accountId"></param>
    /// <returns></returns>
    public async Task<bool> IsEDiscoverySearchInProgress(int accountId)
        => await Post<bool>("Organizations/Organization/EDiscoverySearch/IsEDiscoverySearchInProgress", accountId);

    /// <summary>
    /// IsEDiscoverySearchInProgress
    /// </summary>
    /// <param name="accountId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<bool> IsEDiscoverySearchInProgress(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/EDiscoverySearch/IsEDiscoverySearchInProgress", accountId, cancellationToken, timeout);

    /// <summary>
    /// StartEDiscoverySearch
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task StartEDiscoverySearch(int packageId, int orgItemId, int accountId, EDiscoverySearchRequestUi request)
        => await Post("Organizations/Organization/EDiscoverySearch/StartEDiscoverySearch", new{packageId,orgItemId,accountId,request});

    /// <summary>
    /// StartEDiscoverySearch
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgItemId"></param>
    /// <param name="accountId"></param>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task StartEDiscoverySearch(int packageId, int orgItemId, int accountId, EDiscoverySearchRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/EDiscoverySearch/StartEDiscoverySearch", new{packageId,orgItemId,accountId,request}, cancellationToken, timeout);

    /// <summary>
    /// GetCurrentUserEmail
    /// </summary>
    /// <returns></returns>
    public async Task<string> GetCurrentUserEmail()
        => await Post<string>("Organizations/Organization/EDiscoverySearch/GetCurrentUserEmail", new{});

    /// <summary>
    /// GetCurrentUserEmail
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<string> GetCurrentUserEmail(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Organizations/Organization/EDiscoverySearch/GetCurrentUserEmail", new{}, cancellationToken, timeout);

}
