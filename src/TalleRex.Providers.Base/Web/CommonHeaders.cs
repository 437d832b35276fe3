namespace TalleRex.Providers.Base.Web;

/// <summary>
/// The common HTTP response headers of a site: content expiry, keep-alive and cache control.
/// </summary>
public class CommonHeaders
{
    public bool ExpireWebContentEnabled { get; set; }
    public long? ExpireWebContentAfterValue { get; set; }
    public ExpireWebContentAfterType? ExpireWebContentAfterType { get; set; }
    public DateTime? HttpExpires { get; set; }
    public bool HttpKeepAliveEnabled { get; set; }
    public CacheControlMode CacheControlMode { get; set; }
    public TimeSpan? CacheControlMaxAge { get; set; }
}
