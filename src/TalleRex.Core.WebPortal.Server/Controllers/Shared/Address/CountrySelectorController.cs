/*
 * Serves the country list and the default country to signed-in callers over POST. Each action
 * forwards to the regional data proxy with no checks of its own, and the list action maps each
 * country to a UI object.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.RegionalData;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.Address;

[Authorize]
[ApiController]
[Route("api/Shared/Address/[controller]/[action]")]
public class CountrySelectorController: ControllerBaseExt, ICountrySelectorController
{
    public CountrySelectorController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    {

    }

    [HttpPost]
    public async Task<CountryUi[]> GetAllCountries()
    {
        var countries = await Proxies.RegionalDataNoSecure.GetAllCountriesAsync();
        // A null result from the proxy becomes an empty array, so callers always get an array and
        // never null.
        return countries != null ? countries.ToArray(WebMapper.ToCountryUi) : new CountryUi[] { };
    }

    [HttpPost]
    public async Task<string> GetDefaultCountry()
    {
        // The proxy's string is returned unchanged, so a null or empty value reaches the client as
        // is.
        var defaultCountry = await Proxies.RegionalDataNoSecure.GetDefaultCountryAsync();
        return defaultCountry;
    }
}
