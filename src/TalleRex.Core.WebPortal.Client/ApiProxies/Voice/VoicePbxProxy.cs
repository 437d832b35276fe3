/*
 * Implements IVoicePbxController on the client by turning each call into an HTTP POST through the
 * inherited Post and PostNullable helpers of ProxyBase, so callers work against the same interface
 * whichever implementation they hold. Every operation comes as a pair of overloads: a short one,
 * and one that also takes an optional CancellationToken and TimeSpan timeout and hands both to the
 * helper unchanged, including when they are null. Each call builds a fixed route under
 * Voice/VoicePbx/ and a request body, and awaits the typed result. The body is usually an
 * anonymous object whose property names come from the parameter names. The class declares no
 * fields and keeps no state beyond what it passes to the base constructor.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Voice;

/// <summary>
/// The primary constructor only forwards the HttpClientFactory and NavigationManager to ProxyBase.
/// The class both passes IVoicePbxController as the base type argument and implements it, so every
/// member added to that interface needs a matching method here before this class compiles.
/// </summary>
public class VoicePbxProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IVoicePbxController>(httpClientFactory, navigationManager), IVoicePbxController
{
    /// <summary>POST /Voice/VoicePbx/GetPbxTenants</summary>
    public async Task<PbxTenantUi[]> GetPbxTenants(int packageId) => await Post<PbxTenantUi[]>("Voice/VoicePbx/GetPbxTenants", packageId);
    /// <summary>
    /// Unlike most calls here, the body is the bare packageId integer rather than an object
    /// wrapping it, so the posted payload is a single number with no property name. Wrapping it in
    /// new { packageId } would change the payload shape, so both overloads must stay alike.
    /// </summary>
    public async Task<PbxTenantUi[]> GetPbxTenants(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantUi[]>("Voice/VoicePbx/GetPbxTenants", packageId, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetPbxTenant</summary>
    public async Task<PbxTenantUi> GetPbxTenant(int packageId,int tenantId) => await PostNullable<PbxTenantUi>("Voice/VoicePbx/GetPbxTenant", new { packageId, tenantId });
    /// <summary>
    /// Uses PostNullable instead of Post, as only the GetTeamsApp pair also does; every other call
    /// that returns a single object goes through Post. The anonymous object's property names are
    /// taken from the parameters, so renaming packageId or tenantId also renames the posted
    /// property.
    /// </summary>
    public async Task<PbxTenantUi> GetPbxTenant(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<PbxTenantUi>("Voice/VoicePbx/GetPbxTenant", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetImportablePbxTenants</summary>
    public async Task<PbxTenantUi[]> GetImportablePbxTenants(int packageId) => await Post<PbxTenantUi[]>("Voice/VoicePbx/GetImportablePbxTenants", packageId);
    /// <summary>
    /// Posts the bare packageId integer, the same body shape as GetPbxTenants; only the route and
    /// its meaning differ, so the two are easy to confuse when editing.
    /// </summary>
    public async Task<PbxTenantUi[]> GetImportablePbxTenants(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantUi[]>("Voice/VoicePbx/GetImportablePbxTenants", packageId, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/AddPbxTenant</summary>
    public async Task<PbxTenantUi> AddPbxTenant(int packageId,PbxTenantEditUi tenant) => await Post<PbxTenantUi>("Voice/VoicePbx/AddPbxTenant", new { packageId, tenant });
    /// <summary>
    /// The edit model travels nested under a property named tenant, next to packageId, rather than
    /// having its fields flattened into the body. The result is read as a PbxTenantUi through Post.
    /// </summary>
    public async Task<PbxTenantUi> AddPbxTenant(int packageId,PbxTenantEditUi tenant, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantUi>("Voice/VoicePbx/AddPbxTenant", new { packageId, tenant }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/UpdatePbxTenant</summary>
    public async Task UpdatePbxTenant(int packageId,PbxTenantEditUi tenant) => await Post("Voice/VoicePbx/UpdatePbxTenant", new { packageId, tenant });
    /// <summary>
    /// Calls the non-generic Post, so no response body is read and the task carries no value. The
    /// payload has the same packageId plus nested tenant shape as AddPbxTenant.
    /// </summary>
    public async Task UpdatePbxTenant(int packageId,PbxTenantEditUi tenant, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Voice/VoicePbx/UpdatePbxTenant", new { packageId, tenant }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/DeletePbxTenant</summary>
    public async Task DeletePbxTenant(int packageId,int tenantId) => await Post("Voice/VoicePbx/DeletePbxTenant", new { packageId, tenantId });
    /// <summary>
    /// Sends the same packageId and tenantId body as GetPbxTenant but through the non-generic Post,
    /// so nothing comes back but task completion.
    /// </summary>
    public async Task DeletePbxTenant(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Voice/VoicePbx/DeletePbxTenant", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/ImportPbxTenant</summary>
    public async Task ImportPbxTenant(int packageId,string tenantCode) => await Post("Voice/VoicePbx/ImportPbxTenant", new { packageId, tenantCode });
    /// <summary>
    /// Identifies the tenant by a string tenantCode rather than a numeric id. The value is placed
    /// in the body as given, with no check here for null or empty text.
    /// </summary>
    public async Task ImportPbxTenant(int packageId,string tenantCode, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Voice/VoicePbx/ImportPbxTenant", new { packageId, tenantCode }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/CanImport</summary>
    public async Task<bool> CanImport() => await Post<bool>("Voice/VoicePbx/CanImport",new { });
    /// <summary>
    /// The only operation with no domain arguments: an empty anonymous object is posted as the
    /// body, so the answer cannot depend on a package or tenant sent from this side.
    /// </summary>
    public async Task<bool> CanImport(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<bool>("Voice/VoicePbx/CanImport",new { }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetAvailableOrgsForTenant</summary>
    public async Task<PbxAvailableOrgUi[]> GetAvailableOrgsForTenant(int packageId,int? currentTenantId) => await Post<PbxAvailableOrgUi[]>("Voice/VoicePbx/GetAvailableOrgsForTenant", new { packageId, currentTenantId });
    /// <summary>
    /// currentTenantId is nullable and goes into the body as is. The anonymous type always has this
    /// property, so a null value is still part of the object rather than left out of it.
    /// </summary>
    public async Task<PbxAvailableOrgUi[]> GetAvailableOrgsForTenant(int packageId,int? currentTenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxAvailableOrgUi[]>("Voice/VoicePbx/GetAvailableOrgsForTenant", new { packageId, currentTenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetTeamsApp</summary>
    public async Task<PbxTeamsAppUi> GetTeamsApp(int packageId,int pbxTenantId) => await PostNullable<PbxTeamsAppUi>("Voice/VoicePbx/GetTeamsApp", new { packageId, pbxTenantId });
    /// <summary>
    /// Like GetPbxTenant this uses PostNullable. The Teams app calls name the tenant pbxTenantId,
    /// not tenantId as the tenant and extension calls do, so the posted property name differs
    /// between the two families.
    /// </summary>
    public async Task<PbxTeamsAppUi> GetTeamsApp(int packageId,int pbxTenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await PostNullable<PbxTeamsAppUi>("Voice/VoicePbx/GetTeamsApp", new { packageId, pbxTenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/CreateTeamsApp</summary>
    public async Task<PbxTeamsAppUi> CreateTeamsApp(int packageId,int pbxTenantId) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/CreateTeamsApp", new { packageId, pbxTenantId });
    /// <summary>
    /// Same packageId and pbxTenantId body as GetTeamsApp, but sent through Post rather than
    /// PostNullable.
    /// </summary>
    public async Task<PbxTeamsAppUi> CreateTeamsApp(int packageId,int pbxTenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/CreateTeamsApp", new { packageId, pbxTenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/LinkExistingTeamsApp</summary>
    public async Task<PbxTeamsAppUi> LinkExistingTeamsApp(int packageId,int pbxTenantId,PbxTeamsAppLinkRequestUi request) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/LinkExistingTeamsApp", new { packageId, pbxTenantId, request });
    /// <summary>
    /// The link details are nested under a property named request beside packageId and pbxTenantId,
    /// so the body has three top-level properties.
    /// </summary>
    public async Task<PbxTeamsAppUi> LinkExistingTeamsApp(int packageId,int pbxTenantId,PbxTeamsAppLinkRequestUi request, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/LinkExistingTeamsApp", new { packageId, pbxTenantId, request }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/UnlinkTeamsApp</summary>
    public async Task UnlinkTeamsApp(int packageId,int pbxTenantId) => await Post("Voice/VoicePbx/UnlinkTeamsApp", new { packageId, pbxTenantId });
    /// <summary>
    /// Non-generic Post: the call returns only completion and reads no PbxTeamsAppUi back, unlike
    /// Create, Link and Rotate.
    /// </summary>
    public async Task UnlinkTeamsApp(int packageId,int pbxTenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Voice/VoicePbx/UnlinkTeamsApp", new { packageId, pbxTenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/RotateTeamsApp</summary>
    public async Task<PbxTeamsAppUi> RotateTeamsApp(int packageId,int pbxTenantId) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/RotateTeamsApp", new { packageId, pbxTenantId });
    /// <summary>
    /// Shares the packageId and pbxTenantId body with the other Teams app calls and reads a
    /// PbxTeamsAppUi back through Post.
    /// </summary>
    public async Task<PbxTeamsAppUi> RotateTeamsApp(int packageId,int pbxTenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTeamsAppUi>("Voice/VoicePbx/RotateTeamsApp", new { packageId, pbxTenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/IsOrgLinkedToPbxTenant</summary>
    public async Task<bool> IsOrgLinkedToPbxTenant(int packageId,int orgItemId) => await Post<bool>("Voice/VoicePbx/IsOrgLinkedToPbxTenant", new { packageId, orgItemId });
    /// <summary>
    /// Keyed by orgItemId rather than a tenant id, and the result is read as a plain bool.
    /// </summary>
    public async Task<bool> IsOrgLinkedToPbxTenant(int packageId,int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<bool>("Voice/VoicePbx/IsOrgLinkedToPbxTenant", new { packageId, orgItemId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetUserExtensions</summary>
    public async Task<PbxUserExtensionUi[]> GetUserExtensions(int packageId,int accountId) => await Post<PbxUserExtensionUi[]>("Voice/VoicePbx/GetUserExtensions", new { packageId, accountId });
    /// <summary>
    /// Looks up by accountId within the package. The result type is PbxUserExtensionUi, the same
    /// element type that LinkUserExtension returns for a single link.
    /// </summary>
    public async Task<PbxUserExtensionUi[]> GetUserExtensions(int packageId,int accountId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxUserExtensionUi[]>("Voice/VoicePbx/GetUserExtensions", new { packageId, accountId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetAvailableExtensionsForUser</summary>
    public async Task<RenvedorExtensionUi[]> GetAvailableExtensionsForUser(int packageId,int orgItemId) => await Post<RenvedorExtensionUi[]>("Voice/VoicePbx/GetAvailableExtensionsForUser", new { packageId, orgItemId });
    /// <summary>
    /// Keyed by orgItemId, not accountId, and returns RenvedorExtensionUi items rather than
    /// PbxUserExtensionUi. The id of an item returned here is what LinkUserExtension and
    /// UnlinkUserExtension take as renvedorExtensionId.
    /// </summary>
    public async Task<RenvedorExtensionUi[]> GetAvailableExtensionsForUser(int packageId,int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<RenvedorExtensionUi[]>("Voice/VoicePbx/GetAvailableExtensionsForUser", new { packageId, orgItemId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/LinkUserExtension</summary>
    public async Task<PbxUserExtensionUi> LinkUserExtension(int packageId,int accountId,int orgItemId,int renvedorExtensionId) => await Post<PbxUserExtensionUi>("Voice/VoicePbx/LinkUserExtension", new { packageId, accountId, orgItemId, renvedorExtensionId });
    /// <summary>
    /// Sends four ids: packageId, accountId, orgItemId and renvedorExtensionId. orgItemId appears
    /// only on the link side, because UnlinkUserExtension posts without it.
    /// </summary>
    public async Task<PbxUserExtensionUi> LinkUserExtension(int packageId,int accountId,int orgItemId,int renvedorExtensionId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxUserExtensionUi>("Voice/VoicePbx/LinkUserExtension", new { packageId, accountId, orgItemId, renvedorExtensionId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/UnlinkUserExtension</summary>
    public async Task UnlinkUserExtension(int packageId,int accountId,int renvedorExtensionId) => await Post("Voice/VoicePbx/UnlinkUserExtension", new { packageId, accountId, renvedorExtensionId });
    /// <summary>
    /// Posts packageId, accountId and renvedorExtensionId, leaving out the orgItemId that linking
    /// sends. The non-generic Post returns no result.
    /// </summary>
    public async Task UnlinkUserExtension(int packageId,int accountId,int renvedorExtensionId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post("Voice/VoicePbx/UnlinkUserExtension", new { packageId, accountId, renvedorExtensionId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetTenantExtensionStats</summary>
    public async Task<PbxTenantExtensionStatsUi> GetTenantExtensionStats(int packageId,int tenantId) => await Post<PbxTenantExtensionStatsUi>("Voice/VoicePbx/GetTenantExtensionStats", new { packageId, tenantId });
    /// <summary>
    /// A single stats object for the tenant, read through Post with the same packageId and tenantId
    /// body as the other per-tenant queries.
    /// </summary>
    public async Task<PbxTenantExtensionStatsUi> GetTenantExtensionStats(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantExtensionStatsUi>("Voice/VoicePbx/GetTenantExtensionStats", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetLinkedExtensions</summary>
    public async Task<PbxLinkedExtensionUi[]> GetLinkedExtensions(int packageId,int tenantId) => await Post<PbxLinkedExtensionUi[]>("Voice/VoicePbx/GetLinkedExtensions", new { packageId, tenantId });
    /// <summary>
    /// Returns PbxLinkedExtensionUi items for the tenant. The companion GetUnlinkedExtensions uses
    /// the same body and a different element type.
    /// </summary>
    public async Task<PbxLinkedExtensionUi[]> GetLinkedExtensions(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxLinkedExtensionUi[]>("Voice/VoicePbx/GetLinkedExtensions", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetUnlinkedExtensions</summary>
    public async Task<PbxUnlinkedExtensionUi[]> GetUnlinkedExtensions(int packageId,int tenantId) => await Post<PbxUnlinkedExtensionUi[]>("Voice/VoicePbx/GetUnlinkedExtensions", new { packageId, tenantId });
    /// <summary>
    /// Same packageId and tenantId body as GetLinkedExtensions. Only the route and the
    /// PbxUnlinkedExtensionUi element type tell the two apart.
    /// </summary>
    public async Task<PbxUnlinkedExtensionUi[]> GetUnlinkedExtensions(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxUnlinkedExtensionUi[]>("Voice/VoicePbx/GetUnlinkedExtensions", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/BulkLinkExtensions</summary>
    public async Task<PbxBulkLinkResultUi> BulkLinkExtensions(int packageId,int tenantId,PbxExtensionLinkRequestUi[] requests) => await Post<PbxBulkLinkResultUi>("Voice/VoicePbx/BulkLinkExtensions", new { packageId, tenantId, requests });
    /// <summary>
    /// The request array is nested under requests and posted as given. This class does not check it
    /// for null, empty or repeated entries, and the outcome comes back as one PbxBulkLinkResultUi.
    /// </summary>
    public async Task<PbxBulkLinkResultUi> BulkLinkExtensions(int packageId,int tenantId,PbxExtensionLinkRequestUi[] requests, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxBulkLinkResultUi>("Voice/VoicePbx/BulkLinkExtensions", new { packageId, tenantId, requests }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetTenantOrgUsers</summary>
    public async Task<PbxUserPickerUi[]> GetTenantOrgUsers(int packageId,int tenantId) => await Post<PbxUserPickerUi[]>("Voice/VoicePbx/GetTenantOrgUsers", new { packageId, tenantId });
    /// <summary>
    /// Returns PbxUserPickerUi items for the tenant, using the same body shape as the other
    /// per-tenant list calls.
    /// </summary>
    public async Task<PbxUserPickerUi[]> GetTenantOrgUsers(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxUserPickerUi[]>("Voice/VoicePbx/GetTenantOrgUsers", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>
    /// Bulk unlink and bulk delete send a plain array of extension ids under "renvedorExtensionIds".
    /// An empty array is still posted, and this class does no filtering or de-duplication.
    /// </summary>
    public async Task<PbxBulkUnlinkResultUi> BulkUnlinkExtensions(int packageId,int tenantId,int[] renvedorExtensionIds) => await Post<PbxBulkUnlinkResultUi>("Voice/VoicePbx/BulkUnlinkExtensions", new { packageId, tenantId, renvedorExtensionIds });
    /// <summary>
    /// The timeout overload must keep the property name renvedorExtensionIds that the summary above
    /// describes, because all four bulk unlink and bulk delete overloads rely on it.
    /// </summary>
    public async Task<PbxBulkUnlinkResultUi> BulkUnlinkExtensions(int packageId,int tenantId,int[] renvedorExtensionIds, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxBulkUnlinkResultUi>("Voice/VoicePbx/BulkUnlinkExtensions", new { packageId, tenantId, renvedorExtensionIds }, cancellationToken, timeout);

    /// <summary>
    /// Bulk delete has the same body as bulk unlink and differs only in its route and its
    /// PbxBulkDeleteResultUi result. Swapping the two route strings would turn an unlink into a
    /// delete of the same ids.
    /// </summary>
    public async Task<PbxBulkDeleteResultUi> BulkDeleteExtensions(int packageId,int tenantId,int[] renvedorExtensionIds) => await Post<PbxBulkDeleteResultUi>("Voice/VoicePbx/BulkDeleteExtensions", new { packageId, tenantId, renvedorExtensionIds });
    /// <summary>
    /// Passes the token and timeout through and posts the same delete route and body as the short
    /// overload above.
    /// </summary>
    public async Task<PbxBulkDeleteResultUi> BulkDeleteExtensions(int packageId,int tenantId,int[] renvedorExtensionIds, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxBulkDeleteResultUi>("Voice/VoicePbx/BulkDeleteExtensions", new { packageId, tenantId, renvedorExtensionIds }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetMisconfiguredExtensions</summary>
    public async Task<PbxMisconfiguredExtensionUi[]> GetMisconfiguredExtensions(int packageId,int tenantId) => await Post<PbxMisconfiguredExtensionUi[]>("Voice/VoicePbx/GetMisconfiguredExtensions", new { packageId, tenantId });
    /// <summary>
    /// Returns PbxMisconfiguredExtensionUi items for the tenant. The body is the usual packageId
    /// and tenantId pair.
    /// </summary>
    public async Task<PbxMisconfiguredExtensionUi[]> GetMisconfiguredExtensions(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxMisconfiguredExtensionUi[]>("Voice/VoicePbx/GetMisconfiguredExtensions", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/GetTenantVoicePoliciesStatus</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> GetTenantVoicePoliciesStatus(int packageId,int tenantId) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/GetTenantVoicePoliciesStatus", new { packageId, tenantId });
    /// <summary>
    /// Reads a PbxTenantVoicePoliciesStatusUi, the same type that the create, ensure and link calls
    /// below return.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> GetTenantVoicePoliciesStatus(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/GetTenantVoicePoliciesStatus", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/ListTenantPstnGateways</summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantPstnGateways(int packageId,int tenantId) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantPstnGateways", new { packageId, tenantId });
    /// <summary>
    /// The three ListTenant calls return the same PbxVoicePolicyPickerUi element type and post the
    /// same body, so only the route string decides whether gateways, routes or routing policies
    /// come back.
    /// </summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantPstnGateways(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantPstnGateways", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/ListTenantVoiceRoutes</summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutes(int packageId,int tenantId) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantVoiceRoutes", new { packageId, tenantId });
    /// <summary>
    /// Same shape as ListTenantPstnGateways; only the ListTenantVoiceRoutes route differs.
    /// </summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutes(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantVoiceRoutes", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/ListTenantVoiceRoutingPolicies</summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutingPolicies(int packageId,int tenantId) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantVoiceRoutingPolicies", new { packageId, tenantId });
    /// <summary>
    /// Same shape as the other two list calls; only the ListTenantVoiceRoutingPolicies route
    /// differs.
    /// </summary>
    public async Task<PbxVoicePolicyPickerUi[]> ListTenantVoiceRoutingPolicies(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxVoicePolicyPickerUi[]>("Voice/VoicePbx/ListTenantVoiceRoutingPolicies", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/CreatePstnGateway</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreatePstnGateway(int packageId,int tenantId) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreatePstnGateway", new { packageId, tenantId });
    /// <summary>
    /// Returns a PbxTenantVoicePoliciesStatusUi rather than a gateway object, matching the result
    /// type of GetTenantVoicePoliciesStatus.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreatePstnGateway(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreatePstnGateway", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/EnsurePstnUsage</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> EnsurePstnUsage(int packageId,int tenantId) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/EnsurePstnUsage", new { packageId, tenantId });
    /// <summary>
    /// Posts only packageId and tenantId. No usage value is sent from this side, and the result is
    /// read as the tenant policy status type.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> EnsurePstnUsage(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/EnsurePstnUsage", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/CreateVoiceRoute</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoute(int packageId,int tenantId) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreateVoiceRoute", new { packageId, tenantId });
    /// <summary>
    /// Same body and result type as CreatePstnGateway; only the route differs.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoute(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreateVoiceRoute", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/CreateVoiceRoutingPolicy</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoutingPolicy(int packageId,int tenantId) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreateVoiceRoutingPolicy", new { packageId, tenantId });
    /// <summary>
    /// Same body and result type as CreateVoiceRoute; only the route differs.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> CreateVoiceRoutingPolicy(int packageId,int tenantId, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/CreateVoiceRoutingPolicy", new { packageId, tenantId }, cancellationToken, timeout);

    /// <summary>POST /Voice/VoicePbx/LinkExistingVoicePolicies</summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> LinkExistingVoicePolicies(int packageId,int tenantId,string? pstnGatewayIdentity,string? voiceRouteIdentity,string? voiceRoutingPolicyIdentity) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/LinkExistingVoicePolicies", new { packageId, tenantId, pstnGatewayIdentity, voiceRouteIdentity, voiceRoutingPolicyIdentity });
    /// <summary>
    /// Each of the three identity strings is nullable and goes into the body as given. A null entry
    /// stays a property of the anonymous object, so the payload always has all five properties,
    /// whichever identities are supplied.
    /// </summary>
    public async Task<PbxTenantVoicePoliciesStatusUi> LinkExistingVoicePolicies(int packageId,int tenantId,string? pstnGatewayIdentity,string? voiceRouteIdentity,string? voiceRoutingPolicyIdentity, CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<PbxTenantVoicePoliciesStatusUi>("Voice/VoicePbx/LinkExistingVoicePolicies", new { packageId, tenantId, pstnGatewayIdentity, voiceRouteIdentity, voiceRoutingPolicyIdentity }, cancellationToken, timeout);
}
