/*
 * Tracks WOPI locks per file path in an in-memory concurrent dictionary, each lock lasting 30
 * minutes from when it was taken, refreshed or replaced. Every public method first drops an
 * expired entry for its path through CleanExpired, then reads the current entry and compares lock
 * ids. Failures return the holder's lock id, or an empty string when no lock exists, while success
 * always returns null. Lock and unlock use compare-and-swap calls and rerun themselves when
 * another thread changed the entry first. Nothing is persisted, and stale entries are removed only
 * when a later call touches the same path.
 */
using System.Collections.Concurrent;

namespace TalleRex.WebDav.Core.Owa;

// WOPI lock state, in-memory.
public class WopiLockManager : TalleRex.Core.WebDavPortal.Server.Services.ISingletonService
{
    /// <summary>
    /// Updates replace the whole record, and record value equality is what TryUpdate and the
    /// pair-based TryRemove compare against the snapshot read earlier.
    /// </summary>
    private sealed record WopiLockEntry(string LockId, DateTime Expiry, int AccessTokenId)
    {
        /// <summary>
        /// Compared with UTC time, which matches how every Expiry in this class is built.
        /// </summary>
        public bool IsExpired => DateTime.UtcNow > Expiry;
    }

    /// <summary>
    /// Paths that differ only in letter case share one lock.
    /// </summary>
    private readonly ConcurrentDictionary<string, WopiLockEntry> _locks = new(StringComparer.OrdinalIgnoreCase);

    private static readonly TimeSpan LockTtl = TimeSpan.FromMinutes(30);

    // Returns (success, conflictingLockId). conflictingLockId is null when success = true.
    public (bool success, string conflictingLockId) TryLock(string filePath, string lockId, int accessTokenId)
    {
        CleanExpired(filePath);

        // Built before any checks so every success path stores the same fresh 30-minute expiry.
        var entry = new WopiLockEntry(lockId, DateTime.UtcNow.Add(LockTtl), accessTokenId);
        if (_locks.TryGetValue(filePath, out var existing))
        {
            if (existing.IsExpired)
            {
                // Replaces the expired holder only if it is still the same entry; if another
                // thread changed it meanwhile, the whole attempt reruns against the new state.
                if (_locks.TryUpdate(filePath, entry, existing))
                    return (true, null);
                return TryLock(filePath, lockId, accessTokenId);
            }

            // Locking again with the held id acts as a refresh and also stores the new
            // accessTokenId.
            if (existing.LockId == lockId)
            {
                _locks[filePath] = entry;
                return (true, null);
            }

            return (false, existing.LockId);
        }

        // TryAdd fails only when another thread inserted first; that thread's live lock is then
        // reported, otherwise (already expired or removed again) the attempt reruns.
        if (_locks.TryAdd(filePath, entry))
            return (true, null);

        if (_locks.TryGetValue(filePath, out var concurrent) && !concurrent.IsExpired)
            return (false, concurrent.LockId);

        return TryLock(filePath, lockId, accessTokenId);
    }

    // Returns (success, conflictingLockId). conflictingLockId is null when success = true.
    public (bool success, string conflictingLockId) TryUnlock(string filePath, string lockId)
    {
        CleanExpired(filePath);

        // No lock at all fails with an empty conflict id, distinct from the null used on success.
        if (!_locks.TryGetValue(filePath, out var existing))
            return (false, string.Empty);

        if (existing.IsExpired)
        {
            // The entry can lapse between CleanExpired and this read, so it is rechecked and only
            // that exact entry is removed.
            _locks.TryRemove(KeyValuePair.Create(filePath, existing));
            return (false, string.Empty);
        }

        if (existing.LockId != lockId)
            return (false, existing.LockId);

        // Removal succeeds only if the entry is unchanged; if it was refreshed or replaced
        // meanwhile, the checks rerun on the new state.
        if (!_locks.TryRemove(KeyValuePair.Create(filePath, existing)))
            return TryUnlock(filePath, lockId);
        return (true, null);
    }

    // Returns (success, conflictingLockId). conflictingLockId is null when success = true.
    public (bool success, string conflictingLockId) TryRefreshLock(string filePath, string lockId)
    {
        CleanExpired(filePath);

        if (!_locks.TryGetValue(filePath, out var existing))
            return (false, string.Empty);

        if (existing.IsExpired)
        {
            _locks.TryRemove(KeyValuePair.Create(filePath, existing));
            return (false, string.Empty);
        }

        if (existing.LockId != lockId)
            return (false, existing.LockId);

        // Keeps the lock id and access token id and only moves the expiry 30 minutes past now.
        _locks[filePath] = existing with { Expiry = DateTime.UtcNow.Add(LockTtl) };
        return (true, null);
    }

    // Returns (success, conflictingLockId). conflictingLockId is null when success = true.
    public (bool success, string conflictingLockId) TryUnlockAndRelock(string filePath, string oldLockId, string newLockId, int accessTokenId)
    {
        CleanExpired(filePath);

        if (!_locks.TryGetValue(filePath, out var existing))
            return (false, string.Empty);

        if (existing.IsExpired)
        {
            _locks.TryRemove(KeyValuePair.Create(filePath, existing));
            return (false, string.Empty);
        }

        if (existing.LockId != oldLockId)
            return (false, existing.LockId);

        // One write swaps the old lock for the new one, so the file never appears unlocked between
        // them.
        _locks[filePath] = new WopiLockEntry(newLockId, DateTime.UtcNow.Add(LockTtl), accessTokenId);
        return (true, null);
    }

    public string GetLock(string filePath)
    {
        CleanExpired(filePath);
        // Rechecks expiry because the entry may lapse after CleanExpired; null means unlocked.
        return _locks.TryGetValue(filePath, out var entry) && !entry.IsExpired ? entry.LockId : null;
    }

    public bool IsLocked(string filePath) => GetLock(filePath) != null;

    // Returns (allowed, conflictingLockId). conflictingLockId is null when allowed = true.
    public (bool allowed, string conflictingLockId) ValidateLockForPut(string filePath, string lockId)
    {
        CleanExpired(filePath);

        // An unlocked or expired file accepts any write, even one without a lock id.
        if (!_locks.TryGetValue(filePath, out var existing) || existing.IsExpired)
        {
            // existing is null when no entry was found, so only a real expired entry is removed.
            if (existing != null && existing.IsExpired)
                _locks.TryRemove(KeyValuePair.Create(filePath, existing));
            return (true, null);
        }

        // A locked file rejects writes with a missing or empty lock id and reports the holder.
        if (string.IsNullOrEmpty(lockId))
            return (false, existing.LockId);

        return existing.LockId == lockId ? (true, null) : (false, existing.LockId);
    }

    /// <summary>
    /// Removes only the exact expired entry read, so a fresh lock stored meanwhile by another
    /// thread stays.
    /// </summary>
    private void CleanExpired(string filePath)
    {
        if (_locks.TryGetValue(filePath, out var entry) && entry.IsExpired)
            _locks.TryRemove(KeyValuePair.Create(filePath, entry));
    }
}
