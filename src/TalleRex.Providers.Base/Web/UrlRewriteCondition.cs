namespace TalleRex.Providers.Base.Web;

/// <summary>
/// One condition of a URL rewrite rule.
/// </summary>
public class UrlRewriteCondition
{
    public string Input { get; set; }
    public UrlRewriteConditionMatchTypes MatchType { get; set; }
    public string Pattern { get; set; }
    public bool IgnoreCase { get; set; }
}
