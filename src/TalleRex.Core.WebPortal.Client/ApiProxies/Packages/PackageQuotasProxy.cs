/*
 * Client-side implementation of IPackageQuotasController that turns each quota and offer query
 * into an HTTP POST to a Packages/PackageQuotas route named after the method, using the ProxyBase
 * helpers Post and PostNullable. Every operation comes in two overloads. The short one passes null
 * for both the cancellation token and the timeout, and the full one forwards the caller's values
 * unchanged. Arguments are bundled into an anonymous object whose property names are the parameter
 * names, except where the only argument is a packageId, which is sent as the bare integer. The
 * class keeps no fields of its own, so all state lives in the base class set up by the
 * constructor.
 */
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Packages
{
    /// <summary>
    /// Implementing the controller interface lets callers that hold an IPackageQuotasController use
    /// this HTTP-backed version, so every member here must stay in step with that interface's
    /// signatures.
    /// </summary>
    public class PackageQuotasProxy : ProxyBase<IPackageQuotasController>, IPackageQuotasController
    {
        /// <summary>
        /// Both dependencies go straight to ProxyBase; this class adds no setup of its own.
        /// </summary>
        public PackageQuotasProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Returns a paged, searchable list of offers for a plan on a server. The anonymous
        /// object's property names come from the parameter names, so renaming a parameter here
        /// changes the field name the server receives. For example, pageSize 20 and pageIndex 2 are
        /// sent under those exact names, and this code does no paging arithmetic itself.
        /// </summary>
        public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
        {
            return await Post<TablePagedDataUi<DataSetQuotaValueUi>>("Packages/PackageQuotas/GetHostingPlanOffers", (object)new { packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn }, default(CancellationToken?), default(System.TimeSpan?));
        }

        /// <summary>
        /// Uses the same route and payload as the overload above, but forwards the caller's
        /// cancellation token and timeout. The short overload is equivalent to calling this one
        /// with null for both.
        /// </summary>
        public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<DataSetQuotaValueUi>>("Packages/PackageQuotas/GetHostingPlanOffers", (object)new { packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn }, cancellationToken, timeout);
        }

        /// <summary>
        /// Goes through PostNullable rather than Post, as does its full overload. Keep both
        /// overloads on the same helper so result handling does not differ between them.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasWithoutOffers", new { packageId, planId, serverId }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasWithoutOffers", new { packageId, planId, serverId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Package-level counterpart of GetHostingPlanOffers, taking the same paging and search
        /// arguments without planId and serverId and posting them to the GetPackageOffers route.
        /// </summary>
        public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
        {
            return await Post<TablePagedDataUi<DataSetQuotaValueUi>>("Packages/PackageQuotas/GetPackageOffers", (object)new { packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<DataSetQuotaValueUi>>("Packages/PackageQuotas/GetPackageOffers", (object)new { packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends packageId itself as the body rather than wrapping it in an object, so the server
        /// receives a bare number such as 42 instead of a packageId field. Wrapping it would change
        /// the request shape the endpoint gets.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetPackageQuotasWithoutOffers(int packageId)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetPackageQuotasWithoutOffers", (object)packageId, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetPackageQuotasWithoutOffers(int packageId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetPackageQuotasWithoutOffers", (object)packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// excludeOverridenQuotas is passed through with its exact spelling, because the parameter
        /// name becomes the field name in the request body.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetQuotas(int packageId, bool excludeOverridenQuotas)
        {
            return await Post<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetQuotas", (object)new { packageId, excludeOverridenQuotas }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetQuotas(int packageId, bool excludeOverridenQuotas, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetQuotas", (object)new { packageId, excludeOverridenQuotas }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses the same bare-integer body as GetPackageQuotasWithoutOffers and also goes through
        /// PostNullable.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetQuotasForEdit(int packageId)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetQuotasForEdit", (object)packageId, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetQuotasForEdit(int packageId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetQuotasForEdit", (object)packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the whole QuotaUi object under a quota field next to packageId, and reads back a
        /// single QuotaValueInfoUi through Post.
        /// </summary>
        public async Task<QuotaValueInfoUi> GetQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota)
        {
            return await Post<QuotaValueInfoUi>("Packages/PackageQuotas/GetQuota", (object)new { packageId, quota }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<QuotaValueInfoUi> GetQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<QuotaValueInfoUi>("Packages/PackageQuotas/GetQuota", (object)new { packageId, quota }, cancellationToken, timeout);
        }

        /// <summary>
        /// Looks up a quota by its name string instead of a QuotaUi, and uses PostNullable where
        /// GetQuota uses Post.
        /// </summary>
        public async Task<QuotaValueInfoUi> GetQuotaByName(int packageId, string quotaName)
        {
            return await PostNullable<QuotaValueInfoUi>("Packages/PackageQuotas/GetQuotaByName", new { packageId, quotaName }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<QuotaValueInfoUi> GetQuotaByName(int packageId, string quotaName, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<QuotaValueInfoUi>("Packages/PackageQuotas/GetQuotaByName", new { packageId, quotaName }, cancellationToken, timeout);
        }

        /// <summary>
        /// Takes only packageId, which is sent as a bare integer body like the other single-id
        /// calls.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasByPackageId(int packageId)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasByPackageId", (object)packageId, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasByPackageId(int packageId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasByPackageId", (object)packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the same three ids as GetHostingPlanQuotasWithoutOffers, but to the ForEdit route.
        /// </summary>
        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasForEdit(int packageId, int planId, int serverId)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasForEdit", new { packageId, planId, serverId }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasForEdit(int packageId, int planId, int serverId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await PostNullable<List<DataSetQuotaGroupUi>>("Packages/PackageQuotas/GetHostingPlanQuotasForEdit", new { packageId, planId, serverId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the server's bool for one quota. To check several quotas in one request, use
        /// PackageHasQuotas below instead of repeating this call.
        /// </summary>
        public async Task<bool> PackageHasQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota)
        {
            return await Post<bool>("Packages/PackageQuotas/PackageHasQuota", (object)new { packageId, quota }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<bool> PackageHasQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<bool>("Packages/PackageQuotas/PackageHasQuota", (object)new { packageId, quota }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the array under a quotas field and returns a dictionary keyed by QuotaUi. Lookups
        /// into the result therefore depend on how QuotaUi compares for equality.
        /// </summary>
        public async Task<IDictionary<TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi, bool>> PackageHasQuotas(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi[] quotas)
        {
            return await Post<IDictionary<TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi, bool>>("Packages/PackageQuotas/PackageHasQuotas", (object)new { packageId, quotas }, default(CancellationToken?), default(System.TimeSpan?));
        }

        public async Task<IDictionary<TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi, bool>> PackageHasQuotas(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi[] quotas, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<IDictionary<TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi, bool>>("Packages/PackageQuotas/PackageHasQuotas", (object)new { packageId, quotas }, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike the other calls, this one is keyed by planId with no packageId, and quotaIds is
        /// sent as an int array field.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Packages.HostingPlanQuotaUsageUi[]> GetHostingPlanQuotasUsages(int planId, int[] quotaIds)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Packages.HostingPlanQuotaUsageUi[]>("Packages/PackageQuotas/GetHostingPlanQuotasUsages", (object)new { planId, quotaIds }, default(CancellationToken?), default(System.TimeSpan?));
        }

        /// <summary>
        /// Like every pair here, this overload repeats its route string from the short overload, so
        /// a route change must be made in both places.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Packages.HostingPlanQuotaUsageUi[]> GetHostingPlanQuotasUsages(int planId, int[] quotaIds, CancellationToken? cancellationToken, System.TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Packages.HostingPlanQuotaUsageUi[]>("Packages/PackageQuotas/GetHostingPlanQuotasUsages", (object)new { planId, quotaIds }, cancellationToken, timeout);
        }

    }
}
