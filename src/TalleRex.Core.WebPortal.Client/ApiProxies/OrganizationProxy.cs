/*
 * Forwards each IOrganizationController call to an "Organization/<method name>" route through
 * ProxyBase.Post, always with a typed result. Every call has a short overload that passes no
 * cancellation token or timeout and a long one that hands both through unchanged. Single-value
 * calls send the value bare: packageId for GetAllOrganizations, the request or model object for
 * the two update calls, and orgId for the table and test-payload lookups. Two-argument calls wrap
 * their values in an anonymous object named after the parameters. Examples are { id, packageId }
 * for GetMyInfo and GetOrgAllInformation, and { entityId, orgId } for both sharing lookups.
 */
using System.Collections.Concurrent;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Organizations;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// The nullable results of GetMyInfo, GetOrgAllInformation and both table lookups are requested
/// with Post and a nullable type argument, not with PostNullable. GetSelectedForSharing and
/// GetSelectedForSharingBothWays send identical payloads and differ only in route, so any
/// difference between them comes from the server action. GetOrganizationForTable and
/// GetOrganizationForTableSf also share a payload, the bare orgId, but differ in both route and
/// result type. GetTestNotificationPayload returns the same OperationResult type as the two update
/// calls even though it only sends an org id.
/// </summary>
public class OrganizationProxy : ProxyBase<IOrganizationController>, IOrganizationController
{
    #region IOrganizationController Impl

    /// <summary>
    /// Keeps no state of its own, and both injected dependencies pass unchanged to the ProxyBase
    /// constructor.
    /// </summary>
    public OrganizationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager) { }

    /// <inheritdoc/>
    public async Task<List<OrganizationSimpleModel>> GetAllOrganizations(int packageId) => await Post<List<OrganizationSimpleModel>>("Organization/GetAllOrganizations", packageId);

    /// <inheritdoc/>
    public async Task<List<OrganizationSimpleModel>> GetAllOrganizations(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<OrganizationSimpleModel>>("Organization/GetAllOrganizations", packageId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<List<OrganizationSimpleModel>> GetEnabledOrganizations(bool addNotSpecified, int packageId) => await Post<List<OrganizationSimpleModel>>("Organization/GetEnabledOrganizations", new
    {
        addNotSpecified,
        packageId
    });

    /// <inheritdoc />
    public async Task<List<OrganizationSimpleModel>> GetEnabledOrganizations(bool addNotSpecified, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<List<OrganizationSimpleModel>>("Organization/GetEnabledOrganizations", new
    {
        addNotSpecified,
        packageId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OperationResult> UpdateOrgDescription(OrganizationAllDescUpdateRequest data) => await Post<OperationResult>("Organization/UpdateOrgDescription", data);

    /// <inheritdoc />
    public async Task<OperationResult> UpdateOrgDescription(OrganizationAllDescUpdateRequest data, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OperationResult>("Organization/UpdateOrgDescription", data, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OperationResult> UpdateMyInfo(MyInfoModel data) => await Post<OperationResult>("Organization/UpdateMyInfo", data);

    /// <inheritdoc />
    public async Task<OperationResult> UpdateMyInfo(MyInfoModel data, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OperationResult>("Organization/UpdateMyInfo", data, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<MyInfoModel?> GetMyInfo(int id, int packageId) => await Post<MyInfoModel?>("Organization/GetMyInfo", new
    {
        id,
        packageId
    });

    /// <inheritdoc />
    public async Task<MyInfoModel?> GetMyInfo(int id, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<MyInfoModel?>("Organization/GetMyInfo", new
    {
        id,
        packageId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OrganizationAllInformationModel?> GetOrgAllInformation(int id, int packageId) => await Post<OrganizationAllInformationModel?>("Organization/GetOrgAllInformation", new
    {
        id,
        packageId
    });

    /// <inheritdoc />
    public async Task<OrganizationAllInformationModel?> GetOrgAllInformation(int id, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OrganizationAllInformationModel?>("Organization/GetOrgAllInformation", new
    {
        id,
        packageId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<SharingModel> GetSelectedForSharing(int entityId, int orgId) => await Post<SharingModel>("Organization/GetSelectedForSharing", new
    {
        entityId,
        orgId
    });

    /// <inheritdoc />
    public async Task<SharingModel> GetSelectedForSharing(int entityId, int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<SharingModel>("Organization/GetSelectedForSharing", new
    {
        entityId,
        orgId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<SharingModel> GetSelectedForSharingBothWays(int entityId, int orgId) => await Post<SharingModel>("Organization/GetSelectedForSharingBothWays", new
    {
        entityId,
        orgId
    });

    /// <inheritdoc />
    public async Task<SharingModel> GetSelectedForSharingBothWays(int entityId, int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<SharingModel>("Organization/GetSelectedForSharingBothWays", new
    {
        entityId,
        orgId
    }, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OrgTableUi?> GetOrganizationForTable(int orgId) => await Post<OrgTableUi?>("Organization/GetOrganizationForTable", orgId);

    /// <inheritdoc />
    public async Task<OrgTableUi?> GetOrganizationForTable(int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OrgTableUi?>("Organization/GetOrganizationForTable", orgId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OrgTableSf?> GetOrganizationForTableSf(int orgId) => await Post<OrgTableSf?>("Organization/GetOrganizationForTableSf", orgId);

    /// <inheritdoc />
    public async Task<OrgTableSf?> GetOrganizationForTableSf(int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OrgTableSf?>("Organization/GetOrganizationForTableSf", orgId, cancellationToken, timeout);

    /// <inheritdoc />
    public async Task<OperationResult> GetTestNotificationPayload(int orgId) => await Post<OperationResult>("Organization/GetTestNotificationPayload", orgId);

    /// <inheritdoc />
    public async Task<OperationResult> GetTestNotificationPayload(int orgId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<OperationResult>("Organization/GetTestNotificationPayload", orgId, cancellationToken, timeout);

    #endregion IOrganizationController Impl
}
