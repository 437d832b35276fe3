/*
 * Client-side proxy for the Exchange Online storage space controller, posting the bare item id to
 * a route under Organizations/ExchangeOnline/ExchangeOnlineStorageSpace for each of its three
 * operations: recalculating, reading the allocated disk space and reading the usage breakdown. As
 * in the shared proxy, each operation has a short overload and one that forwards an optional
 * cancellation token and timeout to the inherited Post helpers.
 */
using System.Threading;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;
using Microsoft.AspNetCore.Components;
using System.Net.Http;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline;

public class ExchangeOnlineStorageSpaceProxy : ProxyBase<IExchangeOnlineStorageSpaceController>, IExchangeOnlineStorageSpaceController
{
    public ExchangeOnlineStorageSpaceProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    public async Task Recalculate(int itemId)
    {
        // Untyped Post: the caller only awaits completion and gets no recalculated figure back
        // from this call.
        await this.Post($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/Recalculate", itemId);
    }

    public async Task Recalculate(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await this.Post($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/Recalculate", itemId, cancellationToken, timeout);
    }

    public async Task<long> GetAllocatedDiskSpace(int itemId)
    {
        // The result is a long, so sizes beyond the int range are carried without overflow.
        return await Post<long>($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/GetAllocatedDiskSpace", itemId);
    }

    public async Task<long> GetAllocatedDiskSpace(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<long>($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/GetAllocatedDiskSpace", itemId, cancellationToken, timeout);
    }

    public async Task<EOMailboxStorageUsageBreakdownUi?> GetStorageUsageBreakdown(int itemId)
    {
        // Here the nullable result comes from Post with a nullable type argument, not from
        // PostNullable as in the journaling rule lookup, so callers must still handle null.
        return await Post<EOMailboxStorageUsageBreakdownUi?>($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/GetStorageUsageBreakdown", itemId);
    }

    public async Task<EOMailboxStorageUsageBreakdownUi?> GetStorageUsageBreakdown(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<EOMailboxStorageUsageBreakdownUi?>($"Organizations/ExchangeOnline/ExchangeOnlineStorageSpace/GetStorageUsageBreakdown", itemId, cancellationToken, timeout);
    }
}
