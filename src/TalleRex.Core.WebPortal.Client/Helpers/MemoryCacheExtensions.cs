using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class MemoryCacheExtensions
{
    /// <summary>
    /// The cached value is the lookup's task, with a five-minute sliding expiry, so components asking
    /// for the same key share one lookup and its result. A lookup that fails is evicted, so the next
    /// ask tries again instead of rethrowing the cached failure.
    /// </summary>
    public static async Task<T> GetOrCreateLookupAsync<T>(this IMemoryCache cache, string key, Func<Task<T>> lookup)
    {
        try
        {
            return await cache.GetOrCreate(key, async entry =>
            {
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                return await lookup();
            })!;
        }
        catch
        {
            cache.Remove(key);
            throw;
        }
    }
}
