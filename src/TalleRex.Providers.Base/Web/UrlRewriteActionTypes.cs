namespace TalleRex.Providers.Base.Web;

/// <summary>
/// What a rewrite rule does on a match; written by name into the rule's action type.
/// </summary>
public enum UrlRewriteActionTypes
{
    None = 0,
    Rewrite = 1,
    Redirect = 2,
    Custom = 3,
    AbortRequest = 4
}
