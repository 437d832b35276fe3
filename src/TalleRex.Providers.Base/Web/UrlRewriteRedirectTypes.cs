namespace TalleRex.Providers.Base.Web;

/// <summary>
/// HTTP status of a redirect rule, by its code.
/// </summary>
public enum UrlRewriteRedirectTypes
{
    Permanent = 301,
    Found = 302,
    SeeOther = 303,
    Temporary = 307
}
