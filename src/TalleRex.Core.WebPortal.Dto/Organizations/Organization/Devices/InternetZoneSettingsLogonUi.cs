namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Specifies the way in which the browser should attempt to construct the logon request, based on the URL of the site to be logged on to.
/// </summary>
public enum InternetZoneSettingsLogonUi
{
    /// <summary>
    /// Default (-1) is not one of the logon options below. Those step by 10000, so
    /// PromtForUserNameAndPassword is 10000 and AnonymousLogon is 30000. An unset field holds 0,
    /// AutomaticLogonWithCurrentUsernameAndPassword, not Default.
    /// </summary>
    Default = -1,

    /// <summary>
    /// The browser sends username and password automatically through windows integrated authentication (NTLM or Kerberos).
    /// </summary>
    AutomaticLogonWithCurrentUsernameAndPassword = 0,

    /// <summary>
    /// Prompts the use for a username and password. Once the user has provided the authentication details, the browser sends username
    /// and password as a basic authentication header that is Base64 encoded.
    /// </summary>
    PromtForUserNameAndPassword = 1 * 10000,

    /// <summary>
    /// Causes the browser to automatically logon with the current username (but no password) to sites that are in the local intranet zone.
    /// It prompts the user for credentials if the site is in a different zone (such as Internet, trusted, restricted).
    /// </summary>
    AutomaticLogonOnlyInIntranetZone = 2 * 10000,

    /// <summary>
    /// Causes the browser to not ask for credentials and it will complete authentication as "guest".
    /// </summary>
    AnonymousLogon = 3 * 10000
}
