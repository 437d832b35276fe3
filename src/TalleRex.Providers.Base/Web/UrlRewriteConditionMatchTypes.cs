namespace TalleRex.Providers.Base.Web;

/// <summary>
/// Condition tests in pairs that differ only in the negate flag; Pattern is the plain pattern test (Matches).
/// </summary>
public enum UrlRewriteConditionMatchTypes
{
    Matches = 0,
    DoesNotMatch = 1,
    IsFile = 2,
    IsNotFile = 3,
    IsDirectory = 4,
    IsNotDirectory = 5,
    Pattern = Matches
}
