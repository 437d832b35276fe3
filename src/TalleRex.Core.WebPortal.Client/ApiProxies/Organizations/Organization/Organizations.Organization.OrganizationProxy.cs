/*
 * Exposes two organization lookups as POST calls through the inherited Post helper, each with a
 * plain overload and one that also passes a nullable token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    public class OrganizationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : ProxyBase<IOrganizationController>(httpClientFactory, navigationManager),
            IOrganizationController
    {
        /// <summary>
        /// orgItemId is sent as the bare body, not wrapped in a named object.
        /// </summary>
        public async Task<OrganizationInfoUi> GetOrganizationInfo(int orgItemId)
            => await Post<OrganizationInfoUi>("Organizations/Organization/Organization/GetOrganizationInfo", orgItemId);

        public async Task<OrganizationInfoUi> GetOrganizationInfo(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<OrganizationInfoUi>("Organizations/Organization/Organization/GetOrganizationInfo", orgItemId, cancellationToken, timeout);

        /// <summary>
        /// Sends an empty anonymous object as the body because the call has no inputs; it still
        /// goes through Post like the other call.
        /// </summary>
        public async Task<OrganizationUi[]> GetAllOrganizations()
            => await Post<OrganizationUi[]>("Organizations/Organization/Organization/GetAllOrganizations", new { });

        public async Task<OrganizationUi[]> GetAllOrganizations(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<OrganizationUi[]>("Organizations/Organization/Organization/GetAllOrganizations", new { }, cancellationToken, timeout);
    }
}
