/*
 * Client-side implementation of IEDiscoverySearchPublicController with a single operation: it
 * posts a link code to the EDiscoverySearchPublic GetDownloadUri route and returns the Uri from
 * the reply.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Both overloads post the bare linkCode string and call PostNullable instead of the Post used by
/// the other proxies. The longer overload differs only in passing the optional cancellation token
/// and timeout.
/// </summary>
public class EDiscoverySearchPublicProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IEDiscoverySearchPublicController>(httpClientFactory, navigationManager), IEDiscoverySearchPublicController
{
    /// <summary>
    /// GetDownloadUri
    /// </summary>
    /// <param name="linkCode"></param>
    /// <returns></returns>
    public async Task<Uri> GetDownloadUri(string linkCode)
        => await PostNullable<Uri>("Organizations/Organization/EDiscoverySearchPublic/GetDownloadUri", linkCode);

    /// <summary>
    /// GetDownloadUri
    /// </summary>
    /// <param name="linkCode"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<Uri> GetDownloadUri(string linkCode, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<Uri>("Organizations/Organization/EDiscoverySearchPublic/GetDownloadUri", linkCode, cancellationToken, timeout);

}
