namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A URL rewrite rule of a site or virtual directory: match, conditions, server variables and action.
/// </summary>
public class UrlRewriteRule
{
    public string Name { get; set; }
    public bool NegateThePattern { get; set; }
    public UrlRewritePatternTypes MatchThePatternType { get; set; }
    public string Pattern { get; set; }
    public bool IgnoreCase { get; set; }
    public UrlRewriteConditionGroupingTypes ConditionGroupingType { get; set; }
    public UrlRewriteCondition[] Conditions { get; set; } = [];
    public bool TrackAllCaptures { get; set; }
    public UrlRewriteServerVariable[] ServerVariables { get; set; } = [];
    public UrlRewriteActionTypes ActionType { get; set; }
    public string ActionUrl { get; set; }
    public bool AppendQueryString { get; set; }
    public bool LogRewrittenUrl { get; set; }
    public bool StopProcessing { get; set; }
    public UrlRewriteRedirectTypes RedirectType { get; set; }
    public int StatusCode { get; set; }
    public int SubStatusCode { get; set; }
    public string StatusReason { get; set; }
    public string StatusDescription { get; set; }
}
