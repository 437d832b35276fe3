namespace TalleRex.Providers.Base.Web;

/// <summary>
/// How a site's Cache-Control header is set: caching off, a max-age, or an Expires date.
/// </summary>
public enum CacheControlMode
{
    DisableCache,
    UseMaxAge,
    UseExpires,
}
