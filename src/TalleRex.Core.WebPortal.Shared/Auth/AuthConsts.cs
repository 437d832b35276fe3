/*
 * Fixed names for the external-login and auto-login cookies and for the Microsoft external cookie
 * authentication scheme.
 */
namespace TalleRex.Core.WebPortal.Shared.Auth;

public static class AuthConsts
{
    public static readonly string ExternalLoginCookieName = "externalLogin";
    public static readonly string AutoLoginCookieName = "loginCookie";
    public static readonly string MicrosoftExternalLoginCookieScheme = "microsoftExternalCookie";
}
