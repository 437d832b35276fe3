/*
 * Exposes fixed portal page addresses as properties. Each property calls UrlInfo.BuildUrl on every
 * read. The address used after a password change adds the PasswordChanged query flag with the
 * value "True".
 */
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class UrlInfoAddressHelper
{
    public static string PublicLinks =>
        UrlInfo.BuildUrl(Control.PublicLinks_Index);

    public static string Home =>
        UrlInfo.BuildUrl(Control.Home_Index);

    public static string Login =>
        UrlInfo.BuildUrl(Control.Login);

    public static string Logout =>
        UrlInfo.BuildUrl(Control.Logout);

    public static string PasswordReset =>
        UrlInfo.BuildUrl(Control.PasswordReset);

    public static string LoginPasswordSuccessfullyChanged =>
        UrlInfo.BuildUrl(Control.Login, queryParams: new QueryParams
            { { QueryParam.PasswordChanged, bool.TrueString } });
}
