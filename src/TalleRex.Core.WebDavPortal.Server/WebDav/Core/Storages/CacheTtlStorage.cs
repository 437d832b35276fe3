/*
 * Stores values in the shared MemoryCache.Default with an absolute expiry of CobaltFileTtl minutes
 * from each add or set. Each Get that finds a non-default value writes it back, which pushes its
 * expiry forward and makes the TTL act as a sliding window.
 */
using System.Runtime.Caching;
using TalleRex.WebDav.Core.Config.WebConfigSections.Core;

namespace TalleRex.WebDav.Core.Storages;

public class CacheTtlStorage : TalleRex.Core.WebDavPortal.Server.Services.ISingletonService
{
    private readonly Config.WebConfigSections.Core.WebDavConfig _config;

    public CacheTtlStorage(WebDavConfig config)
    {
        _config = config;
        Cache = MemoryCache.Default;
    }

    private int CobaltFileTtl => _config.OfficeOnline?.CobaltFileTtl ?? 1;

    private readonly ObjectCache Cache;

    public TV Get<TV>(string id)
    {
        // For reference types a missing or expired key yields null, which skips the refresh.
        var value = (TV)Cache[id];
        if (!EqualityComparer<TV>.Default.Equals(value, default))
            SetTtl(id, value);

        return value;
    }

    public bool Add<TV>(string id, TV value)
    {
        // Returns false and leaves the stored value and its expiry untouched when the key already
        // exists.
        return Cache.Add(id, value, DateTime.Now.AddMinutes(CobaltFileTtl));
    }

    public bool Delete(string id)
    {
        // Checks presence by enumerating every cache entry before removing.
        if (Cache.Any(x => x.Key == id))
        {
            Cache.Remove(id);
            return true;
        }

        return false;
    }

    public void SetTtl<TV>(string id, TV value)
    {
        // Inserts or overwrites, resetting the expiry to CobaltFileTtl minutes from now.
        Cache.Set(id, value, DateTime.Now.AddMinutes(CobaltFileTtl));
    }
}
