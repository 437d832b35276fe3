/*
 * Client-side implementation of IDomainSelectorController that turns each call into a POST to a
 * fixed route through the Post helper inherited from ProxyBase. The two overloads send the same
 * route and payload, and the longer one also passes the optional cancellation token and timeout
 * through.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// The payload is an anonymous object whose member names come from the parameters orgItemId and
/// showOnlyMosDomains, so renaming a parameter also renames the member that is sent. Both overloads
/// repeat the route string, so a change to one must be made to the other.
/// </summary>
public class DomainSelectorProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IDomainSelectorController>(httpClientFactory, navigationManager), IDomainSelectorController
{
    /// <summary>
    /// GetOrganizationDomains
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="showOnlyMosDomains"></param>
    /// <returns></returns>
    public async Task<OrganizationDomainNameUi[]> GetOrganizationDomains(int orgItemId, bool showOnlyMosDomains)
        => await Post<OrganizationDomainNameUi[]>("Organizations/Organization/DomainSelector/GetOrganizationDomains", new{orgItemId,showOnlyMosDomains});

    /// <summary>
    /// GetOrganizationDomains
    /// </summary>
    /// <param name="orgItemId"></param>
    /// <param name="showOnlyMosDomains"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<OrganizationDomainNameUi[]> GetOrganizationDomains(int orgItemId, bool showOnlyMosDomains, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationDomainNameUi[]>("Organizations/Organization/DomainSelector/GetOrganizationDomains", new{orgItemId,showOnlyMosDomains}, cancellationToken, timeout);

}
