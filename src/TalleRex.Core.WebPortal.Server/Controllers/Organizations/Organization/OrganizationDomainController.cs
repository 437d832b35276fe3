/*
 * Handles domain operations for one organization, with each action forwarding to the
 * Organizations, ExchangeServer or MicrosoftOnline proxy and translating the reply for the portal.
 * Calls that return an integer code are checked with ApiExceptionHelper.IsError and turned into
 * exceptions, while Microsoft Online calls report through an IsSuccess flag instead.
 * RemoveO365Domain and AddO365Domain each chain several proxy calls, checking users or existing
 * domain state before changing anything. One action skips authorization and passes the caller's IP
 * address, together with a public link, to the unsecured organizations proxy.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class OrganizationDomainController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PackageContextService packageContextService) : ControllerBaseExt(proxies, authorizedUser), IOrganizationDomainController
{
    /// <summary>
    /// Supplies package contexts, used only by IsMosEnabled to see which resource groups a package
    /// has.
    /// </summary>
    private readonly PackageContextService _packageContextService = packageContextService;

    [HttpPost]
    public async Task<AzureResourceUi> GetAzureAdDomainService(int orgItemId)
    {
        var settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        // The Azure AD domain service is looked up only when the organization has Azure settings;
        // otherwise the action returns null without calling MicrosoftOnline.
        if (settings.OrganizationAzureSettings != null)
        {
            var azureADDomainService = await Proxies.MicrosoftOnline.GetAzureADDomainServiceAsync(orgItemId);

            return WebMapper.ToAzureResourceUi(azureADDomainService);
        }

        return null;
    }

    [HttpPost]
    public async Task SetRouteForDomain(int domainId, int routeId)
    {
        int result = await Proxies.ExchangeServer.SetRouteForDomainAsync(domainId, routeId);

        // The proxy reports its outcome as an integer code; IsError decides which codes count as
        // failures, and CreateApiException turns such a code into the exception thrown from the
        // action.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DeleteRouteFromDomain(int orgItemId, int domainId)
    {
        // The call is awaited with no result check, so only an exception from the proxy would fail
        // this action.
        await Proxies.ExchangeServer.DeleteRouteFromDomainAsync(orgItemId, domainId);
    }

    [HttpPost]
    public async Task ChangeOrganizationDomainType(int orgItemId, int domainId, ExchangeAcceptedDomainTypeUi domainTypeUi)
    {
        // The UI enum is converted to the provider's accepted-domain type before the call, so the
        // client sends only the UI form.
        var domainType = WebMapper.ToExchangeAcceptedDomainType(domainTypeUi);

        int result = await Proxies.Organizations.ChangeOrganizationDomainTypeAsync(orgItemId, domainId, domainType);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<bool> CheckDomainUsedByHostedOrganization(int orgItemId, int domainId)
    {
        bool result = await Proxies.Organizations.CheckDomainUsedByHostedOrganizationAsync(orgItemId, domainId);

        return result;
    }

    [HttpPost]
    public async Task<string[]> CheckDomainsUsedByHostedOrganization(int orgItemId, string[] domainNames)
    {
        var usedDomains = await Proxies.Organizations.CheckDomainsUsedByHostedOrganizationAsync(orgItemId, domainNames);

        return usedDomains;
    }

    [HttpPost]
    public async Task DeleteOrganizationDomain(int orgItemId, int domainId)
    {
        int result = await Proxies.Organizations.DeleteOrganizationDomainAsync(orgItemId, domainId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task SetOrganizationDefaultDomain(int orgItemId, int domainId)
    {
        int result = await Proxies.Organizations.SetOrganizationDefaultDomainAsync(orgItemId, domainId);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task AddOrganizationDomain(int orgItemId, string domainName)
    {
        int result = await Proxies.Organizations.AddOrganizationDomainAsync(orgItemId, domainName);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<OrganizationDomainNameUi> GetOrganizationDomainWithComparing(int orgItemId, int domainId)
    {
        var organizationDomain = await Proxies.Organizations.GetOrganizationDomainWithComparingAsync(orgItemId, domainId);

        return WebMapper.ToOrganizationDomainNameUi(organizationDomain);
    }

    [HttpPost]
    public async Task<bool> IsMosEnabled(int packageId)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        // Microsoft Online is treated as enabled when the package context has a group keyed
        // "MicrosoftOnlineServices"; the match follows the dictionary's key comparer.
        return packageContext.Groups.ContainsKey("MicrosoftOnlineServices");
    }

    [HttpPost]
    public async Task<O365DomainVerificationDnsUi> GetO365DomainVerificationDns(int orgItemId, int domainId)
    {
        var records = await Proxies.MicrosoftOnline.GetO365DomainVerificationDnsAsync(orgItemId, domainId);

        return WebMapper.ToO365DomainVerificationDnsUi(records);
    }

    [HttpPost]
    public async Task<O365DomainInfoUi> GetO365Domain(int orgItemId, int domainId)
    {
        var info = await Proxies.MicrosoftOnline.GetO365DomainAsync(orgItemId, domainId);

        return WebMapper.ToO365DomainInfoUi(info);
    }

    [HttpPost]
    public async Task<bool> AutoVerifyO365Domain(int orgItemId, int domainId)
    {
        var result = await Proxies.MicrosoftOnline.AutoVerifyO365DomainAsync(orgItemId, domainId);

        // Only the success flag is returned and any error detail in the result is dropped, unlike
        // VerifyO365Domain, which throws on failure.
        return result.IsSuccess;
    }

    [HttpPost]
    public async Task<OrganizationDomainNameUi> GetOrganizationDomain(int orgItemId, int domainId)
    {
        var domain = await Proxies.Organizations.GetOrganizationDomainAsync(orgItemId, domainId);

        return WebMapper.ToOrganizationDomainNameUi(domain);
    }

    [HttpPost]
    public async Task RemoveO365Domain(int orgItemId, int domainId)
    {
        // The domain record supplies the name that user principal names are matched against below.
        var domain = await Proxies.Organizations.GetOrganizationDomainAsync(orgItemId, domainId);

        // Requests one page starting at 0 with int.MaxValue as its size, so the check below runs
        // over the users in that single page.
        var users = (await Proxies.Organizations.GetOrganizationUsersPagedAsync(orgItemId, null, null, null, 0, int.MaxValue,
            -1, 0, null, "")).PageUsers;

        // The match is a suffix test that includes the "@", so only a user signing in with exactly
        // this domain blocks its removal.
        var o365Users = users.Where(o => o.IsO365Account &&
                                               o.UserPrincipalName.EndsWith("@" + domain.DomainName,
                                                   StringComparison.CurrentCultureIgnoreCase));
        if (o365Users.Any())
        {
            throw new ApiException("Office 365 domain is in use.", null);
        }

        var result = await Proxies.MicrosoftOnline.RemoveO365DomainAsync(orgItemId, domainId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<O365DomainDependencyInfoUi[]> GetO365DomainDependencies(int orgItemId, int domainId)
    {
        var dependencies = await Proxies.MicrosoftOnline.GetO365DomainDependenciesAsync(orgItemId, domainId);

        return dependencies.ToArray(WebMapper.ToO365DomainDependencyInfoUi);
    }

    [HttpPost]
    public async Task AddO365Domain(int orgItemId, int domainId)
    {
        var info = await Proxies.MicrosoftOnline.GetO365DomainAsync(orgItemId, domainId);

        // The domain is added to Office 365 only when the lookup returns null, so repeating the
        // action on an existing domain goes straight to the type change.
        if (info == null)
        {
            var addDomainResult = await Proxies.MicrosoftOnline.AddO365DomainAsync(orgItemId, domainId);

            if (!addDomainResult.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(addDomainResult);
            }
        }

        // Both paths, new or existing domain, end by setting the domain type to Authenticating; a
        // failure here throws even when the add above has already succeeded.
        var result = await Proxies.MicrosoftOnline.ChangeO365DomainTypeAsync(orgItemId, domainId, Providers.Base.MicrosoftOnlineServices.MosDomainTypes.Authenticating);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task VerifyO365Domain(int orgItemId, int domainId)
    {
        var result = await Proxies.MicrosoftOnline.VerifyO365DomainAsync(orgItemId, domainId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<OrganizationObjectUi[]> GetOrganizationObjectsByDomain(int orgItemId, string domainName)
    {
        var ds = await Proxies.Organizations.GetOrganizationObjectsByDomainAsync(orgItemId, domainName);

        // The proxy result is read through CreateDataReader, and the reader's rows are mapped into
        // OrganizationObjectUi items and copied into an array.
        return WebMapper.ToOrganizationObjectUiList(ds.CreateDataReader()).ToArray();
    }

    [HttpPost]
    [AllowAnonymous]
    public async Task<string> GetDomainExpirationMessage(string publicLink)
    {
        // The caller's IP is resolved from the request and sent with the link to the proxy, whose
        // string reply is returned unchanged.
        string ipAddress = GetClientIP();

        string result = await Proxies.OrganizationsNoSecure.PressDomainAccessLinkAsync(publicLink, ipAddress);

        return result;
    }

    /// <summary>
    /// Reads the client address from the current Request through HttpRequestHelper.
    /// </summary>
    private string GetClientIP() => HttpRequestHelper.GetClientIP(Request);
}
