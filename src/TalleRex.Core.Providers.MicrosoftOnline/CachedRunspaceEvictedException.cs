/*
 * Exception for a CachedRunspace key missing from a cache; the message includes the key.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline;

public sealed class CachedRunspaceEvictedException : InvalidOperationException
{
    public CachedRunspaceEvictedException(string key)
        : base($"CachedRunspace '{key}' not found in cache") { }
}
