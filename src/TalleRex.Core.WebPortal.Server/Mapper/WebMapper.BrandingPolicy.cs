/*
 * Converts between the flat, string-keyed UserSettings store and typed settings view models, in
 * both directions. It covers identity-verification settings, a branding policy (images, address,
 * guest and view-mode parts) and a mail-list policy. Each hand-written method pairs with a
 * Mapperly-generated partial. Writing to UserSettings, a local Construct function first fills the
 * indexed keys from the view model, then the generated Fill method copies matching properties onto
 * that same instance. Reading, the generated Core method builds the view model from matching
 * members, and the wrapper then sets the fields that live only behind the indexer, each read
 * passed as a lambda to Safe.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Riok.Mapperly.Abstractions;
using UserSettings = TalleRex.EnterpriseServer.Base.Users.UserSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
   
   // --- TO USER SETTINGS ---
    [MapperIgnoreTarget(nameof(UserSettings.PersistChanges))]
    [MapperIgnoreTarget(nameof(UserSettings.UpdateCounter))]
    [MapperIgnoreTarget(nameof(UserSettings.WinServer))]
    [MapperIgnoreTarget(nameof(UserSettings.LinuxServer))]
    [MapperIgnoreTarget(nameof(UserSettings.MacOS))]
    [MapperIgnoreTarget(nameof(UserSettings.RetentionBackups))]
    private static partial void FillUserSettingsTypeCore(VerifiedIdSettingsUi? source, UserSettings target);

    /// <summary>
    /// A null source returns null without building anything; otherwise the keyed entries are
    /// written first and the generated fill runs second on the same instance.
    /// </summary>
    public static UserSettings? ToUserSettings(VerifiedIdSettingsUi? source)
    {
        // Local helper that builds a fresh UserSettings and stores each field under its
        // VERIFIED_ID key; src is non-null because it is only called after the null check below.
        UserSettings Construct(VerifiedIdSettingsUi src)
        {
            var settings = new UserSettings();
            // Boolean flags are turned into text through StringHelper.ToStringCc before storage,
            // since the indexer holds strings.
            settings[UserSettings.VERIFIED_ID_ENABLED] = StringHelper.ToStringCc(src.Enabled);
            settings[UserSettings.VERIFIED_ID_TENANT_ID] = src.TenantId;
            settings[UserSettings.VERIFIED_ID_CLIENT_ID] = src.ClientId;
            // A missing secret is stored as an empty string and surrounding whitespace is removed,
            // so null becomes "" and " abc " becomes "abc"; the other text fields are stored as
            // given.
            settings[UserSettings.VERIFIED_ID_CLIENT_SECRET] = (src.ClientSecret ?? string.Empty).Trim();
            settings[UserSettings.VERIFIED_ID_ISSUER_DID] = src.IssuerDid;
            settings[UserSettings.VERIFIED_ID_CREDENTIAL_TYPE] = src.CredentialType;
            settings[UserSettings.VERIFIED_ID_MANIFEST_URL] = src.ManifestUrl;
            settings[UserSettings.VERIFIED_ID_CALLBACK_BASE_URL] = src.CallbackBaseUrl;
            settings[UserSettings.VERIFIED_ID_DISABLE_FACE_CHECK] = StringHelper.ToStringCc(src.DisableFaceCheck);
            return settings;
        }

        if (source is null)
            return null;

        var target = Construct(source);
        // Runs after Construct so the generated copy of the remaining properties lands on the
        // already keyed instance; the members named in the ignore attributes are not written by
        // the generated code.
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    /// <summary>
    /// PolicyName and the _WEBDAV members are excluded from the generated view-mode mapping; the
    /// four view-mode fields are set by hand in the wrapper below.
    /// </summary>
    [MapperIgnoreSource(nameof(UserSettings.PolicyName))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_COLOR_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV))]
    private static partial BrandingViewModeUi? ToBrandingViewModeUiCore(UserSettings? source);

    /// <summary>
    /// Returns null for a null source; otherwise the generated mapping runs first and the four
    /// view-mode fields are then parsed from their string entries.
    /// </summary>
    public static BrandingViewModeUi? ToBrandingViewModeUi(UserSettings? source)
    {
        if (source is null)
            return null;

        // The null-forgiving operator relies on the check above, since the generated mapper
        // returns null only for a null source.
        var target = ToBrandingViewModeUiCore(source)!;
        // Only a stored string equal to True, ignoring case, gives true: "true" and "TRUE" give
        // true, while empty, "1" or "yes" give false. The writer stores bool.ToString(), which
        // yields True or False, so a saved value reads back the same.
        target.IsVw = Safe(() =>
            !string.IsNullOrEmpty(source[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW]) &&
            source[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW]
                .Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase));
        // An empty entry falls back to enum value 15; otherwise the text is parsed as an integer
        // and cast, so "3" gives value 3. Text that is not an integer makes int.Parse throw inside
        // the lambda handed to Safe, and an integer outside the declared members still casts
        // without error.
        target.Theme = Safe(() =>
            string.IsNullOrEmpty(source[UserSettings.BRANDING_POLICY_VIEW_MODE_THEME])
                ? (BrandingViewModeThemeUi)15
                : (BrandingViewModeThemeUi)int.Parse(source[UserSettings.BRANDING_POLICY_VIEW_MODE_THEME]));
        // Empty gives the enum's default, value 0; otherwise the same integer parse and cast as
        // Theme.
        target.Skin = Safe(() =>
            string.IsNullOrEmpty(source[UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN])
                ? default(BrandingViewModeSkinUi)
                : (BrandingViewModeSkinUi)int.Parse(source[UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN]));
        // Empty gives enum value 1; a stored "2" gives value 2. The writer stores each of these
        // three enums as its integer text, the form parsed here.
        target.FontSize = Safe(() =>
            string.IsNullOrEmpty(source[UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE])
                ? (BrandingFondSizeUi)1
                : (BrandingFondSizeUi)int.Parse(source[UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE]));
        return target;
    }


    /// <summary>
    /// The generated images mapping skips these _WEBDAV members; the wrapper below reads the WebDAV
    /// keys it needs straight from the indexer.
    /// </summary>
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_COLOR_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV))]
    private static partial BrandingImagesUi? ToBrandingImagesUiCore(UserSettings? source);

    public static BrandingImagesUi? ToBrandingImagesUi(UserSettings? source)
    {
        if (source is null)
            return null;

        // Each field below is assigned after the generated mapping, so these indexer reads replace
        // anything the core mapper put on the same properties.
        var target = ToBrandingImagesUiCore(source)!;
        target.LogoData = Safe(() => source[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA]);
        // Logo, focus images and the touch icon each have a plain and a WebDAV entry, read from
        // two separate keys.
        target.LogoDataWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV]);
        target.FaviconData = Safe(() => source[UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA]);
        target.BackgroundColor = Safe(() => source[UserSettings.BRANDING_POLICY_BACKGROUND_COLOR]);
        target.BackgroundImage = Safe(() => source[UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE]);
        target.FocusImage = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE]);
        target.FocusImageResetPassword = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD]);
        target.FocusImageWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV]);
        target.FocusImageResetPasswordWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV]);
        target.AppleTouchIcon = Safe(() => source[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA]);
        target.AppleTouchIconWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV]);
        target.PoweredByText = Safe(() => source[UserSettings.BRANDING_POLICY_POWERED_BY_TEXT]);
        target.PoweredByLink = Safe(() => source[UserSettings.BRANDING_POLICY_POWERED_BY_LINK]);
        // The error page HTML is read back whenever present, although the writer stores it only
        // when both branding flags are on.
        target.ErrorFileHtml = Safe(() => source[UserSettings.BRANDING_POLICY_ERROR_FILEDATA]);
        return target;
    }

    private static partial BrandingAddressUi? ToBrandingAddressUiCore(UserSettings? source);

    public static BrandingAddressUi? ToBrandingAddressUi(UserSettings? source)
    {
        if (source is null)
            return null;

        // Every address field is a plain string read from its own key, with no parsing or default
        // applied.
        var target = ToBrandingAddressUiCore(source)!;
        target.CompanyName = Safe(() => source[UserSettings.BRANDING_POLICY_COMPANY_NAME]);
        target.Address1 = Safe(() => source[UserSettings.BRANDING_POLICY_ADDRESS_1]);
        target.Address2 = Safe(() => source[UserSettings.BRANDING_POLICY_ADDRESS_2]);
        target.City = Safe(() => source[UserSettings.BRANDING_POLICY_CITY]);
        target.Country = Safe(() => source[UserSettings.BRANDING_POLICY_COUNTRY]);
        target.State = Safe(() => source[UserSettings.BRANDING_POLICY_STATE]);
        target.Zip = Safe(() => source[UserSettings.BRANDING_POLICY_ZIPCODE]);
        target.Phone = Safe(() => source[UserSettings.BRANDING_POLICY_PHONE]);
        target.Fax = Safe(() => source[UserSettings.BRANDING_POLICY_FAX]);
        return target;
    }

    private static partial BrandingGuestUsersUi? ToBrandingGuestUsersUiCore(UserSettings? source);

    public static BrandingGuestUsersUi? ToBrandingGuestUsersUi(UserSettings? source)
    {
        if (source is null)
            return null;

        var target = ToBrandingGuestUsersUiCore(source)!;
        // The redirect page is the only field set by hand; the rest comes from the generated
        // mapping.
        target.GuestsRedirectPage = Safe(() => source[UserSettings.BRANDING_POLICY_GUESTS_REDIRECT_PAGE]);
        return target;
    }

    private static partial BrandingPolicyUi? ToBrandingPolicyUiCore(UserSettings? source);

    public static BrandingPolicyUi? ToBrandingPolicyUi(UserSettings? source)
    {
        if (source is null)
            return null;

        // Fills each nested part by calling the matching wrapper with the same source; their own
        // null checks cannot trip here because source is already known to be non-null.
        var target = ToBrandingPolicyUiCore(source)!;
        target.BrandingImages = Safe(() => ToBrandingImagesUi(source));
        target.BrandingAddress = Safe(() => ToBrandingAddressUi(source));
        target.BrandingGuestUsers = Safe(() => ToBrandingGuestUsersUi(source));
        target.DefaultViewMode = Safe(() => ToBrandingViewModeUi(source));
        return target;
    }

    /// <summary>
    /// The generated fill writes no bookkeeping member, PolicyName, error-file entry or _WEBDAV
    /// key, so those keys keep what Construct wrote, or stay unset when a branding flag is off.
    /// </summary>
    [MapperIgnoreTarget(nameof(UserSettings.PersistChanges))]
    [MapperIgnoreTarget(nameof(UserSettings.UpdateCounter))]
    [MapperIgnoreTarget(nameof(UserSettings.WinServer))]
    [MapperIgnoreTarget(nameof(UserSettings.LinuxServer))]
    [MapperIgnoreTarget(nameof(UserSettings.MacOS))]
    [MapperIgnoreTarget(nameof(UserSettings.RetentionBackups))]
    [MapperIgnoreTarget(nameof(UserSettings.PolicyName))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_ERROR_FILEDATA))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_COLOR_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV))]
    [MapperIgnoreTarget(nameof(UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV))]
    private static partial void FillUserSettingsTypeCore(BrandingPolicyUi? source, UserSettings target);

    public static UserSettings? ToUserSettings(BrandingPolicyUi? source)
    {
        // Reads BrandingGuestUsers, BrandingAddress, DefaultViewMode and BrandingImages without
        // null checks, so each nested part must be non-null or a NullReferenceException is thrown.
        UserSettings Construct(BrandingPolicyUi src)
        {
            var settings = new UserSettings();
            settings[UserSettings.BRANDING_POLICY_GUESTS_REDIRECT_PAGE] = src.BrandingGuestUsers.GuestsRedirectPage;
            settings[UserSettings.BRANDING_POLICY_COMPANY_NAME] = src.BrandingAddress.CompanyName;
            settings[UserSettings.BRANDING_POLICY_ADDRESS_1] = src.BrandingAddress.Address1;
            settings[UserSettings.BRANDING_POLICY_ADDRESS_2] = src.BrandingAddress.Address2;
            settings[UserSettings.BRANDING_POLICY_CITY] = src.BrandingAddress.City;
            settings[UserSettings.BRANDING_POLICY_COUNTRY] = src.BrandingAddress.Country;
            settings[UserSettings.BRANDING_POLICY_STATE] = src.BrandingAddress.State;
            settings[UserSettings.BRANDING_POLICY_ZIPCODE] = src.BrandingAddress.Zip;
            settings[UserSettings.BRANDING_POLICY_PHONE] = src.BrandingAddress.Phone;
            settings[UserSettings.BRANDING_POLICY_FAX] = src.BrandingAddress.Fax;
            // IsVw is stored as True or False and the three enums as their integer text, so a
            // Theme with value 3 becomes "3", matching the parsing in ToBrandingViewModeUi.
            settings[UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW] = src.DefaultViewMode.IsVw.ToString();
            settings[UserSettings.BRANDING_POLICY_VIEW_MODE_THEME] = $"{(int)src.DefaultViewMode.Theme}";
            settings[UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN] = $"{(int)src.DefaultViewMode.Skin}";
            settings[UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE] = $"{(int)src.DefaultViewMode.FontSize}";
            // Image, color and powered-by entries are written only when BrandingEnabled is true;
            // otherwise those keys are left unset on the new settings object.
            if (src.BrandingImages.BrandingEnabled)
            {
                settings[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA] = src.BrandingImages.LogoData;
                settings[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV] = src.BrandingImages.LogoDataWebDav;
                settings[UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA] = src.BrandingImages.FaviconData;
                settings[UserSettings.BRANDING_POLICY_BACKGROUND_COLOR] = src.BrandingImages.BackgroundColor;
                settings[UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE] = src.BrandingImages.BackgroundImage;
                settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE] = src.BrandingImages.FocusImage;
                settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD] = src.BrandingImages.FocusImageResetPassword;
                settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV] = src.BrandingImages.FocusImageWebDav;
                settings[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV] = src.BrandingImages.FocusImageResetPasswordWebDav;
                settings[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA] = src.BrandingImages.AppleTouchIcon;
                settings[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV] = src.BrandingImages.AppleTouchIconWebDav;
                settings[UserSettings.BRANDING_POLICY_POWERED_BY_TEXT] = src.BrandingImages.PoweredByText;
                settings[UserSettings.BRANDING_POLICY_POWERED_BY_LINK] = src.BrandingImages.PoweredByLink;
                // The error page HTML needs both flags: BrandingEnabled to reach this block and
                // ExtendedBrandingEnabled here.
                if (src.BrandingImages.ExtendedBrandingEnabled)
                {
                    settings[UserSettings.BRANDING_POLICY_ERROR_FILEDATA] = src.BrandingImages.ErrorFileHtml;
                }
            }
            return settings;
        }

        if (source is null)
            return null;

        // Same order as the identity-verification overload: keyed entries from Construct first,
        // then the generated fill of the remaining properties.
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    // --- TO SETTINGS UI ---
    [MapperIgnoreSource(nameof(UserSettings.PolicyName))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_GUESTS_REDIRECT_PAGE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_COMPANY_NAME))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_ADDRESS_1))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_ADDRESS_2))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_CITY))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_COUNTRY))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_STATE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_ZIPCODE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_PHONE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FAX))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_COLOR))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_COLOR_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_POWERED_BY_TEXT))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_POWERED_BY_LINK))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_ERROR_FILEDATA))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_VIEW_MODE_IS_VW))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_VIEW_MODE_THEME))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_VIEW_MODE_SKIN))]
    [MapperIgnoreSource(nameof(UserSettings.BRANDING_POLICY_VIEW_MODE_FONT_SIZE))]
    private static partial MailchimpPolicyUi? ToMailchimpPolicyUiCore(UserSettings? source);
}
