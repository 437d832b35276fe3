/*
 * Serves read-only GET lookups under api/automation to Bearer-authenticated callers, listed in the
 * "automation" API explorer group and tagged with Standard Power Automate visibility. Every action
 * awaits exactly one call on the AutomationIntegrationActions proxy and returns its list through
 * Ok, with no filtering or mapping in between. Organizations and countries take no argument,
 * states are scoped by countryId, and each remaining lookup is scoped by orgId. The route Name on
 * each action gives it a fixed operation name, and ProducesResponseType documents the key type
 * each list carries.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.MvcWebApi.Attributes;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;

namespace TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;

[ApiController]
[ApiExplorerSettings(GroupName = "automation")]
[Authorize(AuthenticationSchemes = "Bearer")]
[Route("api/automation")]
[Produces("application/json")]
public class AutomationLookupsController : ControllerBase
{
    /// <summary>
    /// This is the controller's only state. The constructor sets it from dependency injection, and
    /// every action uses it; the class derives from plain ControllerBase, so it holds the provider
    /// itself.
    /// </summary>
    private readonly IProxyProvider _proxies;

    public AutomationLookupsController(IProxyProvider proxyProvider)
    {
        _proxies = proxyProvider;
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/organizations", Name = "GetOrganizationsLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetOrganizationsLookup()
    {
        var list = await _proxies.AutomationIntegrationActions.GetOrganizationsLookupAsync();
        // Ok wraps the list in a 200 result; if the proxy returns null, ASP.NET Core's default
        // no-content formatter sends 204 instead.
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/locations", Name = "GetLocationsLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetLocationsLookup(int orgId)
    {
        // orgId is bound from the query string; a request without it gets the default 0, which
        // reaches the proxy unchanged.
        var list = await _proxies.AutomationIntegrationActions.GetLocationsLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/service-levels", Name = "GetServiceLevelsLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetServiceLevelsLookup(int orgId)
    {
        // Same shape as the locations lookup, with one proxy call per request and no caching here.
        var list = await _proxies.AutomationIntegrationActions.GetServiceLevelsLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/disclaimers", Name = "GetDisclaimersLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetDisclaimersLookup(int orgId)
    {
        var list = await _proxies.AutomationIntegrationActions.GetDisclaimersLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/email-signatures", Name = "GetEmailSignaturesLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetEmailSignaturesLookup(int orgId)
    {
        // The orgId is passed through without any check on whether the caller belongs to that
        // organization.
        var list = await _proxies.AutomationIntegrationActions.GetEmailSignaturesLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/device-profiles", Name = "GetDeviceProfilesLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetDeviceProfilesLookup(int orgId)
    {
        var list = await _proxies.AutomationIntegrationActions.GetDeviceProfilesLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/org-users", Name = "GetOrgUsersLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetOrgUsersLookup(int orgId)
    {
        // The org-users list is int-keyed like the other org-scoped lookups, not keyed by user
        // name.
        var list = await _proxies.AutomationIntegrationActions.GetOrgUsersLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/org-domains", Name = "GetOrgDomainsLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<string>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<string>>>> GetOrgDomainsLookup(int orgId)
    {
        // Domains are string-keyed, and the ProducesResponseType above declares LookupItem<string>
        // so the documented schema matches the payload.
        var list = await _proxies.AutomationIntegrationActions.GetOrgDomainsLookupAsync(orgId);
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/quoted-offers", Name = "GetQuotedOffersLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<string>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<string>>>> GetQuotedOffersLookup(int orgId)
    {
        // Quoted offers are also string-keyed; changing the proxy's key type means updating both
        // the return type and ProducesResponseType.
        var list = await _proxies.AutomationIntegrationActions.GetQuotedOffersLookupAsync(orgId);
        return Ok(list);
    }

    /// <summary>
    /// This lookup takes no parameters and returns int-keyed items.
    /// </summary>
    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/countries", Name = "GetCountriesLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<int>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<int>>>> GetCountriesLookup()
    {
        var list = await _proxies.AutomationIntegrationActions.GetCountriesLookupAsync();
        return Ok(list);
    }

    [PowerAutomateActionsVisibility(PowerAutomateVisibility.Standard)]
    [HttpGet("lookup/states", Name = "GetStatesLookup")]
    [ProducesResponseType(typeof(IEnumerable<LookupItem<string>>), 200)]
    public async Task<ActionResult<IEnumerable<LookupItem<string>>>> GetStatesLookup(int countryId)
    {
        // This lookup is scoped by countryId rather than orgId, and it returns string-keyed items
        // although the countries list is int-keyed.
        var list = await _proxies.AutomationIntegrationActions.GetStatesLookupAsync(countryId);
        return Ok(list);
    }
}
