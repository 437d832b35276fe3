using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Services;

/// <summary>A memory-cache surface kept in the distributed cache (see <see cref="DistributedMemoryCache"/>).</summary>
public interface IDistributedMemoryCache : IMemoryCache
{
}
