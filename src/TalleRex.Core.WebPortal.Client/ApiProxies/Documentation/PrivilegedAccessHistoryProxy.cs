/*
 * A client for privileged access history that posts a paged filter and reads back one page of
 * rows, either for access requests or for user actions. The filter object itself is the entire
 * body. Each call also has an overload that passes a nullable cancellation token and timeout to
 * the inherited Post. No state is kept here beyond what the base constructor receives.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Threading;

    using TalleRex.Core.WebPortal.Controllers.Documentation;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

    /// <summary>
    /// Implements the history controller interface directly, so callers can depend on
    /// IPrivilegedAccessHistoryController instead of this class.
    /// </summary>
    public class PrivilegedAccessHistoryProxy : ProxyBase<IPrivilegedAccessHistoryController>, IPrivilegedAccessHistoryController
    {
        public PrivilegedAccessHistoryProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The filter is posted as the whole body, so its own properties are top-level fields of
        /// the request. The reply is typed as TablePagedDataUi of request rows.
        /// </summary>
        public async Task<TablePagedDataUi<PamRequestHistoryRow>> GetPamRequestsHistory(PamRequestsHistoryPagedFilter filter)
        {
            return await this.Post<TablePagedDataUi<PamRequestHistoryRow>>("Documentation/PrivilegedAccessHistory/GetPamRequestsHistory", (object)filter);
        }

        public async Task<TablePagedDataUi<PamRequestHistoryRow>> GetPamRequestsHistory(PamRequestsHistoryPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TablePagedDataUi<PamRequestHistoryRow>>("Documentation/PrivilegedAccessHistory/GetPamRequestsHistory", (object)filter, cancellationToken, timeout);
        }

        /// <summary>
        /// This works like the request history call but uses a different filter type, route and row
        /// type, so the two cannot share a filter object.
        /// </summary>
        public async Task<TablePagedDataUi<PamUserActionsHistoryRow>> GetPamUserActionsHistory(PamActionsHistoryPagedFilter filter)
        {
            return await this.Post<TablePagedDataUi<PamUserActionsHistoryRow>>("Documentation/PrivilegedAccessHistory/GetPamUserActionsHistory", (object)filter);
        }

        public async Task<TablePagedDataUi<PamUserActionsHistoryRow>> GetPamUserActionsHistory(PamActionsHistoryPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await this.Post<TablePagedDataUi<PamUserActionsHistoryRow>>("Documentation/PrivilegedAccessHistory/GetPamUserActionsHistory", (object)filter, cancellationToken, timeout);
        }
    }
}
