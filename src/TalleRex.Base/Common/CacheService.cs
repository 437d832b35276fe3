using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Base.Common;

/// <summary>
/// The portal servers' in-memory cache (one per process, registered as a singleton): values stored by key, each
/// entry expiring either a fixed time after it is made (absolute) or after a time without being read (sliding).
/// A factory runs only when the key holds no value.
/// </summary>
public class CacheService(IMemoryCache memoryCache)
{
    /// <summary>The value under the key, or the one the factory makes, kept with the given entry options.</summary>
    public async Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> factory, MemoryCacheEntryOptions options)
    {
        if (memoryCache.TryGetValue(key, out T value))
            return value;

        value = await factory();
        memoryCache.Set(key, value, options);
        return value;
    }

    /// <summary>As <see cref="GetOrCreateAsync{T}"/>, the entry living for <paramref name="slidingExpiration"/> after each read.</summary>
    public Task<T> GetOrCreateSlidingAsync<T>(string key, TimeSpan slidingExpiration, Func<Task<T>> factory)
        => GetOrCreateAsync(key, factory, new MemoryCacheEntryOptions { SlidingExpiration = slidingExpiration });

    /// <summary>As <see cref="GetOrCreateAsync{T}"/>, the entry living for <paramref name="absoluteExpiration"/> from now.</summary>
    public Task<T> GetOrCreateAbsoluteAsync<T>(string key, TimeSpan absoluteExpiration, Func<Task<T>> factory)
        => GetOrCreateAsync(key, factory, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = absoluteExpiration });

    /// <summary>
    /// The value under the key, or the one the factory makes at once, kept for <paramref name="absoluteExpiration"/>
    /// from now. When the value is a task, the task itself is kept, so concurrent callers share one run.
    /// </summary>
    public T GetOrCreateAbsolute<T>(string key, TimeSpan absoluteExpiration, Func<T> factory)
        => memoryCache.GetOrCreate(key, entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = absoluteExpiration;
            return factory();
        });

    /// <summary>The value under the key, or default when there is none.</summary>
    public Task<T> GetAsync<T>(string key)
        => Task.FromResult(memoryCache.TryGetValue(key, out T value) ? value : default);

    /// <summary>Stores the value under the key, replacing any, living for <paramref name="slidingExpiration"/> after each read.</summary>
    public Task SetSlidingAsync<T>(string key, T value, TimeSpan slidingExpiration)
    {
        memoryCache.Set(key, value, new MemoryCacheEntryOptions { SlidingExpiration = slidingExpiration });
        return Task.CompletedTask;
    }

    /// <summary>Drops the entry under the key, so the next read makes it anew.</summary>
    public Task RemoveAsync(string key)
    {
        memoryCache.Remove(key);
        return Task.CompletedTask;
    }
}
