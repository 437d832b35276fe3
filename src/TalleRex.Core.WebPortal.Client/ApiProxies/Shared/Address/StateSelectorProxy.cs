/*
 * Lets client code call IStateSelectorController by posting a country code to one route through
 * ProxyBase. It offers a plain overload and one that also forwards a nullable cancellation token
 * and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared.Address;

/// <summary>
/// States API
/// </summary>
/// <param name="httpClientFactory">The http client factory</param>
/// <param name="navigationManager">The navigation manager</param>
public class StateSelectorProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : 
    ProxyBase<IStateSelectorController>(httpClientFactory, navigationManager), IStateSelectorController
{
    /// <inheritdoc />
    public async Task<StateUi[]> GetStatesByCountryCode(string countryCode)
    {
        // The country code string itself is the body, not an object wrapping it, and a null result
        // still reaches the caller despite the !.
        return (await this.Post<StateUi[]>("Shared/Address/StateSelector/GetStatesByCountryCode",countryCode))!;
    }

    /// <inheritdoc />
    public async Task<StateUi[]> GetStatesByCountryCode(string countryCode, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await this.Post<StateUi[]>("Shared/Address/StateSelector/GetStatesByCountryCode",countryCode, cancellationToken, timeout))!;
    }
}
