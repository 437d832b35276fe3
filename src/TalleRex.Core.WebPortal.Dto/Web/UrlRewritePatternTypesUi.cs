/*
 * URL rewrite pattern syntaxes; ECMAScript is zero, the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum UrlRewritePatternTypesUi
{
    ECMAScript = 0,

    Wildcard = 1,

    ExactMatch = 2
}
