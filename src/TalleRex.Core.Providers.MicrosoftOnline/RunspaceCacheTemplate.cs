/*
 * Caches PowerShell runspaces by string key, so that repeated calls for the same key reuse an open
 * runspace for up to 60 seconds after its last use. GetCachedRunspace either returns a live entry
 * or disposes the old one and builds a new entry through the caller's factory. RunActionWithLock
 * then runs work on an entry and renews its expiry. Two lock levels are shared. A per-key lock
 * from _lockObjects serializes creation, and each entry's own LockObject serializes use, eviction
 * and disposal. Subclasses supply DisconnectAction and may override CreateCachedRunspace.
 */
using System.Collections.Concurrent;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Log;
using NodaTime;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public abstract class RunspaceCacheTemplate : IDisposable
{
    /// <summary>
    /// Idle lifetime of an entry in seconds, counted from the last get or action.
    /// </summary>
    private const int CACHE_ITEM_LIVE_TIME = 60;
    private readonly ConcurrentDictionary<string, CachedRunspace> _cache = new();
    /// <summary>
    /// Per-key locks, kept apart from _cache so the key stays locked while its entry is swapped.
    /// </summary>
    private readonly ConcurrentDictionary<string, object> _lockObjects;
    /// <summary>
    /// Injected clock, so every expiry check and renewal reads the same time source.
    /// </summary>
    private readonly IClock _clock;
    
    protected RunspaceCacheTemplate(IClock clock)
    {
        _clock = clock;
        _lockObjects = new();
    }

    /// <summary>
    /// Returns the per-key lock, adding it for a new key.
    /// </summary>
    private object GetOrAddLockObject(string key)
    {
        return _lockObjects.GetOrAdd(key, _ => new object());
    }

    private void RemoveLockObject(string key)
    {
        _lockObjects.TryRemove(key, out _);
    }

    /// <summary>
    /// An entry is reused only when forceCreate is false, its runspace is open and not too old, and
    /// the entry exists. Reuse renews the expiry, so a call at time t keeps it until t + 60 s.
    /// Otherwise a new entry is built. If createRunspace is null, the entry is stored with a null
    /// runspace, and the next call's reuse test rejects it.
    /// </summary>
    public CachedRunspace GetCachedRunspace(string key, bool forceCreate,
        Func<CachedRunspace, Runspace>? createRunspace)
    {
        // Another thread can remove the lock entry at any time, so the lock object is fetched or
        // added in one step rather than indexed.
        lock (GetOrAddLockObject(key))
        {
            if (!forceCreate &&
                _cache.TryGetValue(key, out CachedRunspace? cachedRunspace) &&
                cachedRunspace.Runspace != null &&
                cachedRunspace.Runspace.RunspaceStateInfo.State == RunspaceState.Opened &&
                cachedRunspace.IsTooOld == false)
            {
                cachedRunspace.TimeOfExpiration = _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(CACHE_ITEM_LIVE_TIME);
                return cachedRunspace;
            }
            
            // An entry that is not reused, because it is closed, expired, missing its runspace or
            // forceCreate is set, is disposed before replacement.
            if (_cache.TryGetValue(key, out CachedRunspace? uncompletedCachedRunspace))
            {
                // Taking the entry lock waits for any action running on the old runspace to finish
                // before it is disconnected. The key lock is kept, unlike in ClearItemFromCache.
                lock (uncompletedCachedRunspace.LockObject)
                {
                    _cache.TryRemove(key, out _);
                    DisconnectAndDispose(uncompletedCachedRunspace);
                }
            }
            
            cachedRunspace = CreateCachedRunspace(key);
            Runspace runspace;
            try
            {
                // The factory gets the new wrapper before it is cached, so it can set up the
                // wrapper's state.
                runspace = createRunspace?.Invoke(cachedRunspace)!;
            }
            catch (Exception)
            {
                // If creation fails, the new wrapper is disposed and the key is left without a
                // cache entry.
                cachedRunspace.Dispose();
                throw;
            }

            cachedRunspace.Runspace = runspace;
            cachedRunspace.TimeOfExpiration =
                _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(CACHE_ITEM_LIVE_TIME);
            _cache[key] = cachedRunspace;
            return cachedRunspace;
        }
    }

    /// <summary>
    /// Throws CachedRunspaceEvictedException when the key now maps to a different or no entry, so
    /// work never runs on a runspace that was replaced or disposed.
    /// </summary>
    public T RunActionWithLock<T>(CachedRunspace cachedRunspace, Func<T> action)
    {
        ArgumentNullException.ThrowIfNull(cachedRunspace, nameof(cachedRunspace));
        ArgumentNullException.ThrowIfNull(action, nameof(action));
        lock (cachedRunspace.LockObject)
        {
            if (_cache.TryGetValue(cachedRunspace.Key, out var currentCachedRunspace) == false
                || ReferenceEquals(currentCachedRunspace, cachedRunspace) == false)
            {
                throw new CachedRunspaceEvictedException(cachedRunspace.Key);
            }

            try
            {
                return action();
            }
            finally
            {
                currentCachedRunspace.TimeOfExpiration =
                    _clock.GetCurrentInstant().ToDateTimeOffset().AddSeconds(CACHE_ITEM_LIVE_TIME);
                // The lock on this entry is still held here. Monitor is reentrant, so the sweep
                // can enter it, but it skips the entry because its expiry was just renewed.
                ClearExpiredItemsOfCache();
            }
        }
    }
    
    protected abstract void DisconnectAction(CachedRunspace cachedRunspace);

    /// <summary>
    /// Subclasses can return a derived wrapper that carries extra per-runspace state.
    /// </summary>
    protected virtual CachedRunspace CreateCachedRunspace(string key)
    {
        return new CachedRunspace(key);
    }
    
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool isDisposing)
    {
        ClearCache();
    }

    public void ClearCache()
    {
        // The logged count is taken from the lock table, not from _cache.
        Log.WriteWarning($"Runspace Pool Cache will be cleaned. Cache Items number = {_lockObjects.Count}");
        // Iterates the cache entries and takes each entry's lock, so a running action finishes
        // before its runspace is disconnected.
        foreach (var cachedRunspacePair in _cache.ToArray())
        {
            lock (cachedRunspacePair.Value.LockObject)
            {
                ClearItemFromCache(cachedRunspacePair.Key);
            }
        }
    }

    public void ClearExpiredItemsOfCache()
    {
        foreach (var cachedRunspacePair in _cache.ToArray())
        {
            // TryEnter skips entries that are busy or locked elsewhere, so the sweep never blocks
            // and never waits on a lock held by another thread.
            if (cachedRunspacePair.Value.TimeOfExpiration >= _clock.GetCurrentInstant().ToDateTimeOffset()
                || System.Threading.Monitor.TryEnter(cachedRunspacePair.Value.LockObject) == false) 
                continue;
            
            try
            {
                // Checked again under the lock, because an action may have renewed the expiry
                // between the first test and acquiring the lock.
                if (cachedRunspacePair.Value.TimeOfExpiration < _clock.GetCurrentInstant().ToDateTimeOffset())
                {
                    ClearItemFromCache(cachedRunspacePair.Key);
                    _cache.TryRemove(cachedRunspacePair.Key, out _);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(cachedRunspacePair.Value.LockObject);
            }
        }
    }

    /// <summary>
    /// Does nothing for an unknown key. Otherwise it disconnects and disposes the entry and drops
    /// the key's lock, so the next GetCachedRunspace for that key starts with a fresh lock object.
    /// </summary>
    public void ClearItemFromCache(string key)
    {
        if (_cache.TryRemove(key, out var cachedRunspace))
        {
            try
            {
                DisconnectAndDispose(cachedRunspace);
            }
            finally
            {
                RemoveLockObject(key);
            }
        }
    }

    /// <summary>
    /// The disconnect runs only for an opened runspace. Its failures are logged and not rethrown,
    /// and the wrapper is disposed in every case.
    /// </summary>
    private void DisconnectAndDispose(CachedRunspace cachedRunspace)
    {
        try
        {
            if (cachedRunspace.Runspace != null && cachedRunspace.Runspace.RunspaceStateInfo.State == RunspaceState.Opened)
            {
                DisconnectAction(cachedRunspace);
            }
        }
        catch (Exception ex)
        {
            Log.WriteError("RunspaceNotDisconnected '" + cachedRunspace.Key + "'", ex);
        }
        finally
        {
            cachedRunspace.Dispose();
        }
    }

    /// <summary>
    /// Counts cached entries, which can differ from the number of keys in the lock table.
    /// </summary>
    public int CacheCount => _cache.Count;
}
