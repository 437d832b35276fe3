/*
 * Forwards the OAuth call to the server by posting an empty object to the fixed route
 * "Google/GoogleApiOAuth/GoogleApiOAuth"; the second overload also hands on an optional
 * cancellation token and timeout, and the first passes neither.
 */
using TalleRex.Core.WebPortal.Controllers.Google;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Google;

/// <summary>
/// Google api OAuth proxy
/// </summary>
/// <param name="httpClientFactory"></param>
/// <param name="navigationManager"></param>
public class GoogleApiOAuthProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IGoogleApiOAuthController>(httpClientFactory, navigationManager), IGoogleApiOAuthController
{
    public async Task GoogleApiOAuth()
    {
        await Post("Google/GoogleApiOAuth/GoogleApiOAuth", new object());
    }

    public async Task GoogleApiOAuth(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Google/GoogleApiOAuth/GoogleApiOAuth", new object(), cancellationToken, timeout);
    }
}
