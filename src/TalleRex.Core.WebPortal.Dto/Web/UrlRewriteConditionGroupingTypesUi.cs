namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Zero is MatchAll, so an unset grouping requires every condition.
/// </summary>
public enum UrlRewriteConditionGroupingTypesUi
{
    /// <summary>
    /// Gets or sets a value that indicates that URL Rewrite module should match all the provided conditions.
    /// </summary>
    MatchAll = 0,

    /// <summary>
    /// Gets or sets a value that indicates that URL Rewrite module should match any of the provided conditions.
    /// </summary>
    MatchAny = 1
}
