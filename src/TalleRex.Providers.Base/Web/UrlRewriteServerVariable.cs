namespace TalleRex.Providers.Base.Web;

/// <summary>
/// A server variable a URL rewrite rule sets.
/// </summary>
public class UrlRewriteServerVariable
{
    public string Name { get; set; }
    public string Value { get; set; }
    public bool ReplaceExistingValue { get; set; }
}
