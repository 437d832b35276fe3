/*
 * Client-side implementation of ILunchController that posts each lunch reservation call to a
 * CheckIn/Lunch route, with its arguments bundled into one anonymous object. accountId is nullable
 * and is passed through unchanged; the proxy never fills it in. Lookups and adds go through
 * PostNullable and may return null, while the list call uses Post. Each call has a twin overload
 * that passes a nullable cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.CheckIn;

public class LunchProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<ILunchController>(httpClientFactory, navigationManager), ILunchController
{
    /// <summary>
    /// The body property is date here but day in the list and delete calls; these names come from
    /// the parameters, so renaming a parameter renames the property.
    /// </summary>
    public async Task<LunchReserveUi?> GetLunchReserveByDate(int? accountId, DateTimeOffset date)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/GetLunchReserveByDate", new {accountId, date});
    }
    
    public async Task<LunchReserveUi?> GetLunchReserveByDate(int? accountId, DateTimeOffset date, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/GetLunchReserveByDate", new {accountId, date}, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses Post, not PostNullable, so the declared result is a non-null list.
    /// </summary>
    public async Task<List<LunchReserveUi>> GetAvailableLunchReserves(int? accountId, DateTimeOffset day)
    {
        return await Post<List<LunchReserveUi>>($"CheckIn/Lunch/GetAvailableLunchReserves", new {accountId, day});
    }
    
    public async Task<List<LunchReserveUi>> GetAvailableLunchReserves(int? accountId, DateTimeOffset day, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<LunchReserveUi>>($"CheckIn/Lunch/GetAvailableLunchReserves", new {accountId, day}, cancellationToken, timeout);
    }

    /// <summary>
    /// The reservation start is sent as a DateTimeOffset, so it keeps its offset; the declared
    /// result may be null.
    /// </summary>
    public async Task<LunchReserveUi?> AddLunchReserve(int? accountId, DateTimeOffset lunchStart)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/AddLunchReserve", new {accountId, lunchStart});
    }
    
    public async Task<LunchReserveUi?> AddLunchReserve(int? accountId, DateTimeOffset lunchStart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/AddLunchReserve", new {accountId, lunchStart}, cancellationToken, timeout);
    }

    /// <summary>
    /// Differs from AddLunchReserve only by the forceAdd flag added to the body and by its own
    /// route.
    /// </summary>
    public async Task<LunchReserveUi?> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/AddLunchReserveForced", new {accountId, lunchStart, forceAdd});
    }
    
    public async Task<LunchReserveUi?> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<LunchReserveUi>($"CheckIn/Lunch/AddLunchReserveForced", new {accountId, lunchStart, forceAdd}, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends a day rather than a reservation id, so it names a whole day's reservations for the
    /// account; no result is returned.
    /// </summary>
    public async Task DeleteLunchReserves(int? accountId, DateTimeOffset day)
    {
        await Post($"CheckIn/Lunch/DeleteLunchReserves", new {accountId, day});
    }
    
    public async Task DeleteLunchReserves(int? accountId, DateTimeOffset day, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"CheckIn/Lunch/DeleteLunchReserves", new {accountId, day}, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a TimeEntryPointUi rather than a LunchReserveUi, though its body has the same
    /// accountId and date shape as GetLunchReserveByDate.
    /// </summary>
    public async Task<TimeEntryPointUi?> GetLunchByDate(int? accountId, DateTimeOffset date)
    {
        return (await PostNullable<TimeEntryPointUi>($"CheckIn/Lunch/GetLunchByDate",
            new { accountId, date }));
    }
    
    public async Task<TimeEntryPointUi?> GetLunchByDate(int? accountId, DateTimeOffset date, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await PostNullable<TimeEntryPointUi>($"CheckIn/Lunch/GetLunchByDate",
            new { accountId, date }, cancellationToken, timeout));
    }
}
