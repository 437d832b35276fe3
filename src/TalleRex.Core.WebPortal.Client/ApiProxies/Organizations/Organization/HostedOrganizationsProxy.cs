using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Client proxy for IHostedOrganizationsController. Methods with a single int argument, such as
/// GetDomains and IsOneOrgPerSpacePolicyActive, post that int as the whole body. Wrapping it in an
/// object on only one side would break the call.
/// </summary>
public class HostedOrganizationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IHostedOrganizationsController>(httpClientFactory, navigationManager), IHostedOrganizationsController
{
    /// <summary>
    /// GetHostedOrganizations
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="recursive"></param>
    /// <returns></returns>
    public async Task<HostedOrgUi[]> GetHostedOrganizations(int packageId, bool recursive)
        => await Post<HostedOrgUi[]>("Organizations/Organization/HostedOrganizations/GetHostedOrganizations", new{packageId,recursive});

    /// <summary>
    /// GetHostedOrganizations
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="recursive"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<HostedOrgUi[]> GetHostedOrganizations(int packageId, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<HostedOrgUi[]>("Organizations/Organization/HostedOrganizations/GetHostedOrganizations", new{packageId,recursive}, cancellationToken, timeout);

    /// <summary>
    /// DeleteOrganization
    /// </summary>
    /// <param name="orgId"></param>
    /// <param name="leaveUsersInO365"></param>
    /// <returns></returns>
    public async Task DeleteOrganization(int orgId, bool leaveUsersInO365)
        => await Post("Organizations/Organization/HostedOrganizations/DeleteOrganization", new{orgId,leaveUsersInO365});

    /// <summary>
    /// DeleteOrganization
    /// </summary>
    /// <param name="orgId"></param>
    /// <param name="leaveUsersInO365"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task DeleteOrganization(int orgId, bool leaveUsersInO365, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/HostedOrganizations/DeleteOrganization", new{orgId,leaveUsersInO365}, cancellationToken, timeout);

    /// <summary>
    /// CreateOrganization
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="organization"></param>
    /// <returns></returns>
    public async Task<int> CreateOrganization(int packageId, OrganizationCreateUi organization)
        => await Post<int>("Organizations/Organization/HostedOrganizations/CreateOrganization", new{packageId,organization});

    /// <summary>
    /// CreateOrganization
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="organization"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<int> CreateOrganization(int packageId, OrganizationCreateUi organization, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/HostedOrganizations/CreateOrganization", new{packageId,organization}, cancellationToken, timeout);

    /// <summary>
    /// SetOrganizationDefault
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgId"></param>
    /// <returns></returns>
    public async Task SetOrganizationDefault(int packageId, int orgId)
        => await Post("Organizations/Organization/HostedOrganizations/SetOrganizationDefault", new{packageId,orgId});

    /// <summary>
    /// SetOrganizationDefault
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="orgId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task SetOrganizationDefault(int packageId, int orgId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/HostedOrganizations/SetOrganizationDefault", new{packageId,orgId}, cancellationToken, timeout);

    /// <summary>
    /// GetDomains
    /// </summary>
    /// <param name="packageId"></param>
    /// <returns></returns>
    public async Task<string[]> GetDomains(int packageId)
        => await Post<string[]>("Organizations/Organization/HostedOrganizations/GetDomains", packageId);

    /// <summary>
    /// GetDomains
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<string[]> GetDomains(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string[]>("Organizations/Organization/HostedOrganizations/GetDomains", packageId, cancellationToken, timeout);

    /// <summary>
    /// If OneOrgPerSpace hosting plan policy is assigned returns true, otherwise - false.
    /// </summary>
    /// <param name="packageId"></param>
    /// <returns></returns>
    public async Task<bool> IsOneOrgPerSpacePolicyActive(int packageId)
        => await Post<bool>("Organizations/Organization/HostedOrganizations/IsOneOrgPerSpacePolicyActive", packageId);

    /// <summary>
    /// If OneOrgPerSpace hosting plan policy is assigned returns true, otherwise - false.
    /// </summary>
    /// <param name="packageId"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="timeout"></param>
    /// <returns></returns>
    public async Task<bool> IsOneOrgPerSpacePolicyActive(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/HostedOrganizations/IsOneOrgPerSpacePolicyActive", packageId, cancellationToken, timeout);

}
