/*
 * Keeps the cookie name used for external logins in one shared place.
 */
namespace TalleRex.Core.WebDavPortal.Shared.Auth;

public static class AuthConsts
{
    /// <summary>
    /// Being static readonly rather than const, the value is read at run time instead of being
    /// copied into the code that uses it.
    /// </summary>
    public static readonly string ExternalLoginCookieName = "externalLogin";
}
