/*
 * Maps create, read, update and delete of organization service levels onto POST routes through the
 * inherited Post and PostNullable helpers. Each operation is paired with an overload that adds a
 * nullable token and timeout. Single ids and whole OrganizationServiceLevelUi objects are sent
 * directly as the body rather than wrapped in a named object. The two list queries send an empty
 * object, and their results come back as List rather than arrays.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Both constructor arguments go straight to ProxyBase, whose type argument is the interface
    /// this class also implements.
    /// </summary>
    public class OrganizationServiceLevelsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : ProxyBase<IOrganizationServiceLevelsController>(httpClientFactory, navigationManager),
            IOrganizationServiceLevelsController
    {
        /// <summary>
        /// Sends an empty anonymous object as the body since the query takes no inputs.
        /// </summary>
        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevels()
            => await Post<List<OrganizationServiceLevelUi>>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevels", new { });

        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevels(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<List<OrganizationServiceLevelUi>>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevels", new { }, cancellationToken, timeout);

        /// <summary>
        /// Uses the same empty body and result type as GetOrganizationServiceLevels; only the route
        /// differs, so any difference in the returned items comes from that route.
        /// </summary>
        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevelsWithAssignedCount()
            => await Post<List<OrganizationServiceLevelUi>>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevelsWithAssignedCount", new { });

        public async Task<List<OrganizationServiceLevelUi>> GetOrganizationServiceLevelsWithAssignedCount(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<List<OrganizationServiceLevelUi>>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevelsWithAssignedCount", new { }, cancellationToken, timeout);

        /// <summary>
        /// Declared non-nullable and sent through Post, unlike the by-organization lookup below,
        /// which uses PostNullable.
        /// </summary>
        public async Task<OrganizationServiceLevelUi> GetOrganizationServiceLevel(int orgServiceLevelId)
            => await Post<OrganizationServiceLevelUi>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevel", orgServiceLevelId);

        public async Task<OrganizationServiceLevelUi> GetOrganizationServiceLevel(int orgServiceLevelId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<OrganizationServiceLevelUi>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevel", orgServiceLevelId, cancellationToken, timeout);

        /// <summary>
        /// PostNullable is given the non-nullable type argument while the method declares a
        /// nullable result, so callers must treat null as an allowed answer.
        /// </summary>
        public async Task<OrganizationServiceLevelUi?> GetOrganizationServiceLevelByOrgId(int orgId)
            => await PostNullable<OrganizationServiceLevelUi>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevelByOrgId", orgId);

        public async Task<OrganizationServiceLevelUi?> GetOrganizationServiceLevelByOrgId(int orgId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<OrganizationServiceLevelUi>("Organizations/Organization/OrganizationServiceLevels/GetOrganizationServiceLevelByOrgId", orgId, cancellationToken, timeout);

        /// <summary>
        /// The whole service level object is the body, not nested under a property name. The int
        /// result is whatever the route returns for the added item.
        /// </summary>
        public async Task<int> AddOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel)
            => await Post<int>("Organizations/Organization/OrganizationServiceLevels/AddOrganizationServiceLevel", orgServiceLevel);

        public async Task<int> AddOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Organizations/Organization/OrganizationServiceLevels/AddOrganizationServiceLevel", orgServiceLevel, cancellationToken, timeout);

        /// <summary>
        /// Posts the whole object the same way Add does, but expects no value back.
        /// </summary>
        public async Task UpdateOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel)
            => await Post("Organizations/Organization/OrganizationServiceLevels/UpdateOrganizationServiceLevel", orgServiceLevel);

        public async Task UpdateOrganizationServiceLevel(OrganizationServiceLevelUi orgServiceLevel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationServiceLevels/UpdateOrganizationServiceLevel", orgServiceLevel, cancellationToken, timeout);

        /// <summary>
        /// The id is sent as the bare body, the same way GetOrganizationServiceLevel sends it.
        /// </summary>
        public async Task DeleteOrganizationServiceLevel(int orgServiceLevelId)
            => await Post("Organizations/Organization/OrganizationServiceLevels/DeleteOrganizationServiceLevel", orgServiceLevelId);

        public async Task DeleteOrganizationServiceLevel(int orgServiceLevelId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationServiceLevels/DeleteOrganizationServiceLevel", orgServiceLevelId, cancellationToken, timeout);
    }
}
