namespace TalleRex.Providers.Base.Web;

/// <summary>
/// How a rule's conditions combine (its logicalGrouping attribute).
/// </summary>
public enum UrlRewriteConditionGroupingTypes
{
    And = 0,
    MatchAny = 1
}
