/*
 * Lets client code call ICountrySelectorController by posting to two
 * Shared/Address/CountrySelector routes through ProxyBase. Each route has a plain overload and one
 * that also forwards a nullable cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared.Address;

/// <summary>
/// Countries API
/// </summary>
public class CountrySelectorProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
    ProxyBase<ICountrySelectorController>(httpClientFactory, navigationManager), ICountrySelectorController
{
    /// <inheritdoc />
    public async Task<CountryUi[]> GetAllCountries()
    {
        // The operation takes no inputs, so a new object(), an instance with no members, is posted
        // as the body.
        return (await Post<CountryUi[]>("Shared/Address/CountrySelector/GetAllCountries", new object()))!;
    }
    
    /// <inheritdoc />
    public async Task<CountryUi[]> GetAllCountries(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<CountryUi[]>("Shared/Address/CountrySelector/GetAllCountries", new object(), cancellationToken, timeout))!;
    }
    
    /// <inheritdoc />
    public async Task<string> GetDefaultCountry()
    {
        // The result is read as a string, and the ! lets a null pass to the caller unchecked.
        return (await Post<string>("Shared/Address/CountrySelector/GetDefaultCountry", new object()))!;
    }
    
    /// <inheritdoc />
    public async Task<string> GetDefaultCountry(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<string>("Shared/Address/CountrySelector/GetDefaultCountry", new object(), cancellationToken, timeout))!;
    }
}
