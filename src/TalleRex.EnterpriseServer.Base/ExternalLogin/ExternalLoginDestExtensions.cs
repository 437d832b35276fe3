using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.ExternalLogin;

public static class ExternalLoginDestExtensions
{
    /// <summary>
    /// The user settings group that holds a destination's Microsoft sign-in settings (the portal's is the one whose
    /// single sign-on flag the Azure settings read).
    /// </summary>
    public static string GetUserSettingsName(this ExternalLoginDest dest) => dest switch
    {
        ExternalLoginDest.WebPortal => UserSettings.EXTERNAL_LOGIN_CORE_PORTAL,
        // The WebDAV portal's sign-in page, its web sign-in and a user's own link of a Microsoft account.
        ExternalLoginDest.WebDAV or ExternalLoginDest.WebDAVWeb or ExternalLoginDest.Self => UserSettings.EXTERNAL_LOGIN_WEBDAV_PORTAL,
        _ => throw new ArgumentOutOfRangeException(nameof(dest), dest, "No sign-in settings group for this destination."),
    };
}
