/*
 * Converts between enterprise-server types and the portal's UI DTOs. Mapperly supplies the bodies
 * of the partial methods by matching members. The hand-written methods cover what name matching
 * does not: attaching the client IP to a login, turning null arrays into empty ones, passing null
 * through for OTP setup, and reading branding values from settings keys. The private helpers are
 * not called by the hand-written code.
 */
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebDavPortal.Server.Mapper;

[Mapper]
public static partial class WebDavMapper
{
    /// <summary>
    /// The login model has no IP, so every other member is mapped first and the caller's ip is set
    /// afterwards, exactly as given, even when null.
    /// </summary>
    public static WebDavAuthLogin ToWebDavAuthLogin(this LoginModel login, string ip)
    {
        var result = ToWebDavAuthLoginWithoutIp(login);
        result.Ip = ip;
        return result;
    }

    /// <summary>
    /// Password and TwoFactorProvider are paired explicitly rather than left to automatic name
    /// matching.
    /// </summary>
    [MapProperty(nameof(LoginModel.Password), nameof(WebDavAuthLogin.Password))]
    [MapProperty(nameof(LoginModel.TwoFactorProvider), nameof(WebDavAuthLogin.TwoFactorProvider))]
    private static partial WebDavAuthLogin ToWebDavAuthLoginWithoutIp(LoginModel login);

    public static partial AuthResultUi ToAuthResultUi(this WebDavAuthResult result);

    public static partial ExternalAuthResultUi ToExternalAuthResultUi(this ExternalAuthResult result);

    public static partial PasswordPolicy ToPasswordPolicy(this UserPasswordPolicy policy);

    public static partial UserPasswordPolicy ToUserPasswordPolicy(PasswordPolicy policy);

    public static partial AuthResultBaseUi<ReissueRestoreCodeResultUi> ToUi(
        this AuthResultBase<ReissueRestoreCodeResult> result);

    public static partial AuthResultBaseUi<RestorePasswordResultCodeUi> ToUi(
        this AuthResultBase<RestorePasswordResultCode> result);

    public static StateUi[] ToUi(State[] states)
    {
        // A null input returns an empty array instead of null, so callers can enumerate the result
        // without checking. Each element goes through ToStateUi.
        return states?.Select(ToStateUi).ToArray() ?? Array.Empty<StateUi>();
    }

    public static CountryUi[] ToUi(Country[] countries)
    {
        // Same null handling as the state overload. Each country goes through ToCountryUi, which
        // also carries the state and postal-code rules.
        return countries?.Select(ToCountryUi).ToArray() ?? Array.Empty<CountryUi>();
    }

    [MapProperty(nameof(State.Name), nameof(StateUi.Name))]
    [MapProperty(nameof(State.Code), nameof(StateUi.Code))]
    private static partial StateUi ToStateUi(State state);

    [MapProperty(nameof(Country.Name), nameof(CountryUi.Name))]
    [MapProperty(nameof(Country.Code), nameof(CountryUi.Code))]
    [MapProperty(nameof(Country.IsStateRequired), nameof(CountryUi.IsStateRequired))]
    [MapProperty(nameof(Country.IsPostalCodeRequired), nameof(CountryUi.IsPostalCodeRequired))]
    [MapProperty(nameof(Country.PostalCodePattern), nameof(CountryUi.PostalCodePattern))]
    private static partial CountryUi ToCountryUi(Country country);

    public static AuthOtpSetupUi ToUi(AuthOtpSetup setup)
    {
        // Both OTP conversions return null for null input and otherwise copy Secret and Url by
        // hand.
        return setup == null ? null : new AuthOtpSetupUi { Secret = setup.Secret, Url = setup.Url };
    }

    public static AuthOtpSetup ToAuthOtpSetup(AuthOtpSetupUi setup)
    {
        return setup == null ? null : new AuthOtpSetup { Secret = setup.Secret, Url = setup.Url };
    }

    public static partial AccountEdit ToAccountEdit(OrganizationUser user);

    public static BrandingPolicy ToBrandingPolicy(this UserSettings settings)
    {
        // Each field is read through the settings indexer by its key, so a missing key gives
        // whatever that indexer returns. Settings itself is dereferenced directly and must not be
        // null.
        return new BrandingPolicy()
        {
            LogoUrl = settings[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA],
            LogoUrlWebDav = settings[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV],
            FaviconUrl = settings[UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA],
            BackgroundColor = settings[UserSettings.BRANDING_POLICY_BACKGROUND_COLOR],
            BackgroundImage = settings[UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE],
            PoweredByText = settings[UserSettings.BRANDING_POLICY_POWERED_BY_TEXT],
            PoweredByLink = settings[UserSettings.BRANDING_POLICY_POWERED_BY_LINK],
            CompanyName = settings[UserSettings.BRANDING_POLICY_COMPANY_NAME],
            FocusImageWebDav = settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV],
            FocusImageResetPasswordWebDav = settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV],
            AppleTouchIconWebDav =
                settings[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV],
            WebDavPortalUrl = settings[UserSettings.BRANDING_POLICY_WEBDAV_PORTAL_URL]
        };
    }

    public static partial AuditLogSeverity ToAuditLogSeverity(this AuditLogSeverityUi severity);

    public static partial ExternalLoginType ToExternalLoginType(this ExternalLoginTypeUi type);

    private static partial ExternalAuthResultCodeUi ToExternalAuthResultCodeUi(ExternalAuthResultCode code);

    private static List<TwoFactorProviderUi> ToTwoFactorProviderList(TwoFactorProvider[] providers)
    {
        // A null array becomes an empty list. Each value is cast numerically, so this relies on
        // the two enums sharing underlying values: a provider with value 2 becomes the UI member
        // whose value is 2.
        return providers?.Select(p => (TwoFactorProviderUi)p).ToList() ?? [];
    }

    private static TwoFactorProviderUi? ToTwoFactorProviderUi(string provider)
    {
        // A null or empty string gives None. Any other string must exactly match a member name or
        // be a number, because Enum.Parse is case-sensitive here and throws ArgumentException
        // otherwise.
        return string.IsNullOrEmpty(provider) ? TwoFactorProviderUi.None : Enum.Parse<TwoFactorProviderUi>(provider);
    }
}
