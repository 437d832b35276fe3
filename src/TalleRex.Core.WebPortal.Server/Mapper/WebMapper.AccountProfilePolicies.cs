/*
 * Converts between the UserSettings keyed store and two UI policy objects, AccountProfilePolicyUi
 * and PeerAccountProfilePolicyUi, in both directions. Reading starts from a Core mapping. Each
 * policy field is then looked up by its UserSettings key, parsed by a getter chosen for that
 * field, wrapped in Safe and assigned. Writing starts from
 * MapIUserProfilePolicyUiToUserSettingsType, which both ToUserSettings overloads call, then stores
 * the keys specific to each UI type as strings. FillUserSettingsTypeCore runs last.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // ---------- Source mapping (AccountProfilePolicy UI) ----------

    public static AccountProfilePolicyUi? ToAccountProfilePolicyUi(UserSettings? source)
    {
        // A null settings object maps to a null UI object rather than an empty one, so callers
        // must handle null.
        if (source == null) return null;

        // The Core mapping builds the base object first, so every assignment below replaces
        // whatever it set for the same property.
        var ui = ToAccountProfilePolicyUiCore(source);

        // Name and company flags are parsed with GetRequiredByDefaultField, while the contact and
        // address flags below use GetOptionalByDefaultField. The getter picked for a key decides
        // how its stored string is read. Every read is wrapped in Safe.
        ui.FirstNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FIRST_NAME_REQUIRED]));

        ui.LastNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_LAST_NAME_REQUIRED]));

        ui.CompanyNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COMPANY_NAME_REQUIRED]));

        ui.SecondaryEmailRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_SECONDARY_EMAIL_REQUIRED]));

        ui.AddressRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ADDRESS_REQUIRED]));

        ui.CityRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_CITY_REQUIRED]));

        ui.StateRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_STATE_REQUIRED]));

        ui.ZipRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ZIP_REQUIRED]));

        ui.PrimaryPhoneRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_PRIMARY_PHONE_REQUIRED]));

        ui.MobilePhoneRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_MOBILE_PHONE_REQUIRED]));

        ui.FaxRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FAX_REQUIRED]));

        // Mail format, two-factor provider and country are not flags, so each is parsed by its own
        // getter instead of a required or optional flag parser.
        ui.DefaultMailFormat =
            Safe(() => GetMailFormat(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_MAIL_FORMAT]));

        ui.DefaultTwoFactorProvider =
            Safe(() => GetTwoFactorProvider(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_TWO_FACTOR_PROVIDER]));

        ui.DefaultCountry =
            Safe(() => GetCountry(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_COUNTRY]));

        // Subscriber number, default status and the summary letter flag exist only on the account
        // UI. They are the three keys that the account overload of ToUserSettings writes
        // explicitly.
        ui.SubscriberNumberRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_SUBSCRIBER_NUMBER_REQUIRED]));

        ui.DefaultStatus =
            Safe(() => GetStatus(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_STATUS]));

        ui.DefaultSendAccountSummaryLetter =
            Safe(() => GetBool(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_SEND_ACCOUNT_SUMMARY_LETTER]));

        // CountryRequired is parsed with GetRequiredByDefaultField here. The peer mapping reads
        // the same key with GetOptionalByDefaultField, so one stored value can be interpreted
        // differently for the two UI types.
        ui.CountryRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COUNTRY_REQUIRED]));

        return ui;
    }

    /// <summary>
    /// Declared as a partial method and called at the end of the account ToUserSettings. Any key it
    /// assigns again overwrites the explicit writes made before it.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(
        AccountProfilePolicyUi source,
        UserSettings target);

    // ---------- Target mapping (AccountProfilePolicy UI) ----------

    public static UserSettings? ToUserSettings(AccountProfilePolicyUi? source)
    {
        // Null in gives null out, matching the read direction.
        if (source == null) return null;

        // Fields shared by both UI types come from this common mapping. The lines after it add
        // only the keys the account UI carries.
        var target = MapIUserProfilePolicyUiToUserSettingsType(source);

        // UserSettings stores strings. Passing the invariant culture keeps the stored text from
        // changing with the server's current culture.
        target[UserSettings.TALLEREX_ACCOUNT_PROFILE_SUBSCRIBER_NUMBER_REQUIRED] =
            source.SubscriberNumberRequired.ToString(System.Globalization.CultureInfo.InvariantCulture);

        // The status is stored as its ToString text; on the read side the same key is parsed by
        // GetStatus.
        target[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_STATUS] =
            source.DefaultStatus.ToString();

        target[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_SEND_ACCOUNT_SUMMARY_LETTER] =
            source.DefaultSendAccountSummaryLetter.ToString(System.Globalization.CultureInfo.InvariantCulture);

        // Runs after the explicit key writes, so its assignments take precedence for any key it
        // also sets.
        FillUserSettingsTypeCore(source, target);

        return target;
    }

    // ---------- Source mapping (PeerAccountProfilePolicy UI) ----------

    [global::Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(UserSettings.Controller))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(UserSettings.Description))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreSource(nameof(UserSettings.ObjectId))]

    // UI-only
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.FirstNameRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.LastNameRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.CompanyNameRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.SecondaryEmailRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.AddressRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.CityRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.StateRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.ZipRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.PrimaryPhoneRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.MobilePhoneRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.FaxRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.DefaultMailFormat))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.DefaultTwoFactorProvider))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.DefaultCountry))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.DefaultLoginStatus))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.CountryRequired))]
    [global::Riok.Mapperly.Abstractions.MapperIgnoreTarget(nameof(PeerAccountProfilePolicyUi.HideBuildInCustomerAdminPeerRole))]
    private static partial PeerAccountProfilePolicyUi? ToPeerAccountProfilePolicyUiCore(
        UserSettings? source);

    /// <summary>
    /// Each property in the MapperIgnoreTarget list, from FirstNameRequired to
    /// HideBuildInCustomerAdminPeerRole, is left out of the Mapperly Core mapping and is set below
    /// from its settings key. The source members Controller, Description and ObjectId are not
    /// mapped at all.
    /// </summary>
    public static PeerAccountProfilePolicyUi? ToPeerAccountProfilePolicyUi(UserSettings? source)
    {
        if (source == null) return null;

        // Follows the account mapping's pattern. It adds DefaultLoginStatus and
        // HideBuildInCustomerAdminPeerRole, and it leaves out subscriber number, status and the
        // summary letter flag.
        var ui = ToPeerAccountProfilePolicyUiCore(source);

        ui.FirstNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FIRST_NAME_REQUIRED]));

        ui.LastNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_LAST_NAME_REQUIRED]));

        ui.CompanyNameRequired =
            Safe(() => GetRequiredByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COMPANY_NAME_REQUIRED]));

        ui.SecondaryEmailRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_SECONDARY_EMAIL_REQUIRED]));

        ui.AddressRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ADDRESS_REQUIRED]));

        ui.CityRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_CITY_REQUIRED]));

        ui.StateRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_STATE_REQUIRED]));

        ui.ZipRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ZIP_REQUIRED]));

        ui.PrimaryPhoneRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_PRIMARY_PHONE_REQUIRED]));

        ui.MobilePhoneRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_MOBILE_PHONE_REQUIRED]));

        ui.FaxRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FAX_REQUIRED]));

        ui.DefaultMailFormat =
            Safe(() => GetMailFormat(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_MAIL_FORMAT]));

        ui.DefaultTwoFactorProvider =
            Safe(() => GetTwoFactorProvider(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_TWO_FACTOR_PROVIDER]));

        ui.DefaultCountry =
            Safe(() => GetCountry(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_COUNTRY]));

        // Read from the DEFAULT_USER_LOGIN_STATUS key, which the peer overload of ToUserSettings
        // writes back from DefaultLoginStatus.
        ui.DefaultLoginStatus =
            Safe(() => GetUserLoginStatus(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_USER_LOGIN_STATUS]));

        // Unlike the account mapping, CountryRequired is parsed here with
        // GetOptionalByDefaultField.
        ui.CountryRequired =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COUNTRY_REQUIRED]));

        // This flag is parsed with the optional-field getter. On the write side it is stored
        // through a plain ToString.
        ui.HideBuildInCustomerAdminPeerRole =
            Safe(() => GetOptionalByDefaultField(
                source[UserSettings.TALLEREX_ACCOUNT_PROFILE_HIDE_BUILDIN_CUSTOMER_ADMIN_PEER_ROLE]));

        return ui;
    }

    /// <summary>
    /// Peer counterpart of the partial fill method; it is called last in the peer ToUserSettings.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(
        PeerAccountProfilePolicyUi source,
        UserSettings target);

    // ---------- Target mapping (PeerAccountProfilePolicy UI) ----------

    public static UserSettings? ToUserSettings(PeerAccountProfilePolicyUi? source)
    {
        // Null in gives null out, matching ToPeerAccountProfilePolicyUi.
        if (source == null) return null;

        // Starts from the same shared mapping as the account overload. Only the login status and
        // the hide-role flag are added on top.
        var target = MapIUserProfilePolicyUiToUserSettingsType(source);

        target[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_USER_LOGIN_STATUS] =
            source.DefaultLoginStatus.ToString();

        // Unlike the account overload, these values are written with a parameterless ToString and
        // no culture argument.
        target[UserSettings.TALLEREX_ACCOUNT_PROFILE_HIDE_BUILDIN_CUSTOMER_ADMIN_PEER_ROLE] =
            source.HideBuildInCustomerAdminPeerRole.ToString();

        // Runs last, so any key it sets overwrites the two explicit writes above.
        FillUserSettingsTypeCore(source, target);

        return target;
    }
}
