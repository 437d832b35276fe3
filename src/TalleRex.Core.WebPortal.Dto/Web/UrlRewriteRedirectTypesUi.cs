/*
 * Redirect kinds valued at their HTTP status codes: 301, 302, 303, 307.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum UrlRewriteRedirectTypesUi
{
    Permanent = 301,
    Found = 302,
    SeeOther = 303,
    Temporary = 307
}
