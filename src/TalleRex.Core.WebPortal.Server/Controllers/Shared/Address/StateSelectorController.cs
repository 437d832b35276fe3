/*
 * Returns the states of one country to signed-in callers, mapped to UI objects. A null or empty
 * country code returns an empty array at once, and any other code is passed to the regional data
 * proxy.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.Address;

[Authorize]
[ApiController]
[Route("api/Shared/Address/[controller]/[action]")]
public class StateSelectorController : ControllerBaseExt, IStateSelectorController
{
    public StateSelectorController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    {
    }

    public async Task<StateUi[]> GetStatesByCountryCode(string countryCode)
    {
        // A null or empty code is answered with an empty array without calling the proxy.
        if (string.IsNullOrEmpty(countryCode))
        {
            return [];
        }

        var states = await Proxies.RegionalDataNoSecure.GetStatesByCountryCodeAsync(countryCode);
        // A null proxy result is treated as an empty list, so the caller always gets an array.
        return (states ?? []).ToArray(WebMapper.ToStateUi);
    }
}
