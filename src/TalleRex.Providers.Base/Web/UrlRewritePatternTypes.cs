namespace TalleRex.Providers.Base.Web;

/// <summary>
/// Pattern syntax of a rewrite rule (its patternSyntax attribute).
/// </summary>
public enum UrlRewritePatternTypes
{
    Pattern = 0,
    Wildcard = 1,
    ExactMatch = 2
}
