/*
 * Converts reseller policy settings between the string-keyed UserSettings store and the
 * ResellerPolicyUi model, in both directions. Reading starts with the Mapperly-generated
 * ToResellerPolicyUiCore, which copies everything except the policy properties. Each of those
 * properties is then parsed by hand from its setting string, with a helper that supplies the
 * default for a blank value, and each read goes through Safe. Writing builds a fresh UserSettings
 * from the shared profile keys, adds the reseller keys, and then hands that object to the
 * generated FillUserSettingsTypeCore. The file ends with thin forwarding mappings marked as
 * Mapperly defaults for several UI and server type pairs.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.RemoteDesktopServices;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// A null source gives null. Otherwise the generated core builds the object, and the 27 ignored
    /// properties are then set one by one. Three default rules apply to a blank or missing value:
    /// GetRequiredByDefaultField and GetTrueByDefaultField give true, and GetOptionalByDefaultField
    /// gives false. For example, an empty FirstNameRequired setting reads as true, an empty
    /// FaxRequired reads as false, and "False" reads as false for either.
    /// </summary>
    public static ResellerPolicyUi? ToResellerPolicyUi(UserSettings? source)
    {
        if (source == null)
        {
            return null;
        }
        // The core fills every target property except those listed in the MapperIgnoreTarget
        // attributes below. Each of those must be assigned here, or it keeps whatever value the
        // generated constructor leaves.
        var res = ToResellerPolicyUiCore(source);
        // The value "yes" makes bool.Parse throw a FormatException inside the lambda. So, besides
        // blanks and the two boolean words, what this property receives depends on Safe.
        res.FirstNameRequired = Safe(() => GetRequiredByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FIRST_NAME_REQUIRED]));
        res.LastNameRequired = Safe(() => GetRequiredByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_LAST_NAME_REQUIRED]));
        res.CompanyNameRequired = Safe(() => GetRequiredByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COMPANY_NAME_REQUIRED]));
        res.SecondaryEmailRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_SECONDARY_EMAIL_REQUIRED]));
        res.AddressRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ADDRESS_REQUIRED]));
        res.CityRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_CITY_REQUIRED]));
        res.StateRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_STATE_REQUIRED]));
        res.ZipRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_ZIP_REQUIRED]));
        res.PrimaryPhoneRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_PRIMARY_PHONE_REQUIRED]));
        res.MobilePhoneRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_MOBILE_PHONE_REQUIRED]));
        res.FaxRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_FAX_REQUIRED]));
        // The mail format is stored as the enum member name, which Enum.Parse reads back. A blank
        // value becomes MailFormatUi.Both.
        res.DefaultMailFormat = Safe(() => GetMailFormat(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_MAIL_FORMAT]));
        res.DefaultTwoFactorProvider = Safe(() => GetTwoFactorProvider(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_TWO_FACTOR_PROVIDER]));
        // Only the country code is stored, so the CountryUi built here carries just Code and no
        // other details.
        res.DefaultCountry = Safe(() => GetCountry(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_COUNTRY]));
        res.SubscriberNumberRequired = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_SUBSCRIBER_NUMBER_REQUIRED]));
        res.DefaultStatus = Safe(() => GetStatus(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_STATUS]));
        // GetBool never throws. Any text other than a boolean word, such as "1", reads as false.
        res.DefaultSendAccountSummaryLetter = Safe(() => GetBool(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_SEND_ACCOUNT_SUMMARY_LETTER]));
        res.CountryRequired = Safe(() => GetRequiredByDefaultField(source[UserSettings.TALLEREX_ACCOUNT_PROFILE_COUNTRY_REQUIRED]));
        res.HidePeerRolesForResellers = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_PEER_ROLES_FOR_RESELLERS]));
        res.HideHostingPlansForResellers = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_PLANS_FOR_RESELLERS]));
        res.HidePoliciesMenuForResellers = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_POLICIES_MENU_FOR_RESELLERS]));
        res.HideHostingAddOnsForResellers = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_ADDONS_FOR_RESELLERS]));
        res.HideSpaceAddOnsQuotaOverrideForResellers = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_SPACE_ADDONS_QUOTA_OVERRIDE_FOR_RESELLERS]));
        // These three allow flags use GetTrueByDefaultField, so a missing setting grants the
        // permission. The hide flags above use the optional rule, so a missing setting leaves the
        // item shown.
        res.AllowResellerToEditTemplate = Safe(() => GetTrueByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_EDIT_TEMPLATE]));
        res.AllowResellerToCreateCustomPlans = Safe(() => GetTrueByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_CREATE_CUSTOM_PLANS]));
        res.AllowCustomerCreation = Safe(() => GetTrueByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_CUSTOMER_CREATION]));
        res.ListChildCustomersInParentCustomerLists = Safe(() => GetOptionalByDefaultField(source[UserSettings.TALLEREX_RESELLER_POLICY_LIST_CHILD_CUSTOMERS_IN_PARENT_CUSTOMER_LISTS]));
        return res;
    }
    /// <summary>
    /// This list matches the hand-written assignments in ToResellerPolicyUi one to one. A new
    /// setting-backed property needs both an entry here and an assignment there.
    /// </summary>
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.FirstNameRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.LastNameRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.CompanyNameRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.SecondaryEmailRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.AddressRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.CityRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.StateRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.ZipRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.PrimaryPhoneRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.MobilePhoneRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.FaxRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.DefaultMailFormat))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.DefaultTwoFactorProvider))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.DefaultCountry))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.SubscriberNumberRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.DefaultStatus))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.DefaultSendAccountSummaryLetter))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.CountryRequired))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.HidePeerRolesForResellers))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.HideHostingPlansForResellers))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.HidePoliciesMenuForResellers))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.HideHostingAddOnsForResellers))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.HideSpaceAddOnsQuotaOverrideForResellers))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.AllowResellerToEditTemplate))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.AllowResellerToCreateCustomPlans))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.AllowCustomerCreation))]
    [MapperIgnoreTarget(nameof(ResellerPolicyUi.ListChildCustomersInParentCustomerLists))]
    private static partial ResellerPolicyUi ToResellerPolicyUiCore(UserSettings source);

    /// <summary>
    /// Generated by Mapperly to copy into an existing UserSettings rather than create one.
    /// ToUserSettings calls it only after Construct has filled in the setting keys.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(ResellerPolicyUi source, UserSettings target);

    /// <summary>
    /// Default = true makes Mapperly use this method for every ResellerPolicyUi to UserSettings
    /// conversion it generates elsewhere in WebMapper.
    /// </summary>
    [UserMapping(Default = true)]
    public static UserSettings? ToUserSettings(ResellerPolicyUi? source)
    {
        // Starts from the shared profile keys, then writes the subscriber, status, summary letter
        // and reseller keys. Booleans are written with the invariant culture as "True" or "False",
        // which bool.Parse and bool.TryParse accept when the settings are read back.
        UserSettings Construct(ResellerPolicyUi src)
        {
            var userSettings = MapIUserProfilePolicyUiToUserSettingsType(src);
            userSettings[UserSettings.TALLEREX_ACCOUNT_PROFILE_SUBSCRIBER_NUMBER_REQUIRED] = src.SubscriberNumberRequired.ToString(CultureInfo.InvariantCulture);
            // The enum is written by member name, for example "Active", so GetStatus can restore
            // it with Enum.Parse.
            userSettings[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_STATUS] = src.DefaultStatus.ToString();
            userSettings[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_SEND_ACCOUNT_SUMMARY_LETTER] = src.DefaultSendAccountSummaryLetter.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_PEER_ROLES_FOR_RESELLERS] = src.HidePeerRolesForResellers.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_PLANS_FOR_RESELLERS] = src.HideHostingPlansForResellers.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_POLICIES_MENU_FOR_RESELLERS] = src.HidePoliciesMenuForResellers.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_HOSTING_ADDONS_FOR_RESELLERS] = src.HideHostingAddOnsForResellers.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_HIDE_SPACE_ADDONS_QUOTA_OVERRIDE_FOR_RESELLERS] = src.HideSpaceAddOnsQuotaOverrideForResellers.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_EDIT_TEMPLATE] = src.AllowResellerToEditTemplate.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_CREATE_CUSTOM_PLANS] = src.AllowResellerToCreateCustomPlans.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_CUSTOMER_CREATION] = src.AllowCustomerCreation.ToString(CultureInfo.InvariantCulture);
            userSettings[UserSettings.TALLEREX_RESELLER_POLICY_LIST_CHILD_CUSTOMERS_IN_PARENT_CUSTOMER_LISTS] = src.ListChildCustomersInParentCustomerLists.ToString(CultureInfo.InvariantCulture);
            return userSettings;
        }
        if (source == null)
        {
            return null;
        }
        var res = Construct(source);
        // The order matters: Construct creates the object, and FillUserSettingsTypeCore works on
        // that instance, so its mapped values land in the same object that is returned.
        FillUserSettingsTypeCore(source, res);
        return res;
    }

    /// <summary>
    /// Takes the interface rather than ResellerPolicyUi, so these 15 profile keys are written the
    /// same way for any IUserProfilePolicyUi.
    /// </summary>
    private static UserSettings MapIUserProfilePolicyUiToUserSettingsType(IUserProfilePolicyUi src)
    {
        var u = new UserSettings();
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_FIRST_NAME_REQUIRED] = src.FirstNameRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_LAST_NAME_REQUIRED] = src.LastNameRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_COMPANY_NAME_REQUIRED] = src.CompanyNameRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_SECONDARY_EMAIL_REQUIRED] = src.SecondaryEmailRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_ADDRESS_REQUIRED] = src.AddressRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_CITY_REQUIRED] = src.CityRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_COUNTRY_REQUIRED] = src.CountryRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_STATE_REQUIRED] = src.StateRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_ZIP_REQUIRED] = src.ZipRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_PRIMARY_PHONE_REQUIRED] = src.PrimaryPhoneRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_MOBILE_PHONE_REQUIRED] = src.MobilePhoneRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_FAX_REQUIRED] = src.FaxRequired.ToString(CultureInfo.InvariantCulture);
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_MAIL_FORMAT] = src.DefaultMailFormat.ToString();
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_TWO_FACTOR_PROVIDER] = src.DefaultTwoFactorProvider.ToString();
        // A null country is stored as an empty string, which GetCountry turns back into null, so a
        // missing default country survives a round trip.
        u[UserSettings.TALLEREX_ACCOUNT_PROFILE_DEFAULT_COUNTRY] = src.DefaultCountry == null ? string.Empty : src.DefaultCountry.Code;
        return u;
    }
    /// <summary>
    /// Null, empty and whitespace-only codes all give null. Any other text is taken as the code
    /// without checking it.
    /// </summary>
    private static CountryUi? GetCountry(string? countryCode)
    {
        if (!string.IsNullOrWhiteSpace(countryCode))
        {
            return new CountryUi { Code = countryCode };
        }
        return null;
    }
    /// <summary>
    /// Enum.Parse is case-sensitive here and throws an ArgumentException for an unknown name. A
    /// blank value becomes OneTimePassword.
    /// </summary>
    private static TwoFactorProviderUi GetTwoFactorProvider(string? twoFactorProviderStr)
    {
        if (!string.IsNullOrWhiteSpace(twoFactorProviderStr))
        {
            return Enum.Parse<TwoFactorProviderUi>(twoFactorProviderStr);
        }
        return TwoFactorProviderUi.OneTimePassword;
    }
    /// <summary>
    /// bool.TryParse ignores case and surrounding whitespace, so " TRUE " gives true. A null, empty
    /// or unparsable value gives false and never throws.
    /// </summary>
    private static bool GetBool(string boolStr)
    {
        return bool.TryParse(boolStr, out var res) && res;
    }
    /// <summary>
    /// A blank value gives Active. Text that does not name a UserStatusUi member makes Enum.Parse
    /// throw.
    /// </summary>
    private static UserStatusUi GetStatus(string? defaultStatus)
    {
        if (!string.IsNullOrWhiteSpace(defaultStatus))
        {
            return Enum.Parse<UserStatusUi>(defaultStatus);
        }
        return UserStatusUi.Active;
    }
    /// <summary>
    /// Parses a login status the same way. A blank value gives Enabled.
    /// </summary>
    private static UserLoginStatusUi GetUserLoginStatus(string? defaultStatus)
    {
        if (!string.IsNullOrWhiteSpace(defaultStatus))
        {
            return Enum.Parse<UserLoginStatusUi>(defaultStatus);
        }
        return UserLoginStatusUi.Enabled;
    }

    /// <summary>
    /// A blank value gives Both. Unknown names throw in Enum.Parse.
    /// </summary>
    private static MailFormatUi GetMailFormat(string? defaultMailFormat)
    {
        if (!string.IsNullOrWhiteSpace(defaultMailFormat))
        {
            return Enum.Parse<MailFormatUi>(defaultMailFormat);
        }
        return MailFormatUi.Both;
    }
    /// <summary>
    /// A blank value gives true. Otherwise bool.Parse decides, so "false" gives false and "no"
    /// throws a FormatException.
    /// </summary>
    private static bool GetRequiredByDefaultField(string? boolStr)
    {
        return string.IsNullOrWhiteSpace(boolStr) || bool.Parse(boolStr);
    }
    /// <summary>
    /// The opposite default: a blank value gives false. Any other text is parsed strictly with
    /// bool.Parse, as in GetRequiredByDefaultField.
    /// </summary>
    private static bool GetOptionalByDefaultField(string? boolStr)
    {
        return !string.IsNullOrWhiteSpace(boolStr) && bool.Parse(boolStr);
    }
    /// <summary>
    /// Uses the same logic as GetRequiredByDefaultField, with a blank value giving true.
    /// </summary>
    private static bool GetTrueByDefaultField(string? boolStr)
    {
        return string.IsNullOrWhiteSpace(boolStr) || bool.Parse(boolStr);
    }
    /// <summary>
    /// Each wrapper below forwards to the like-named mapping method, taking and returning nullable
    /// types. Marking it Default = true lets Mapperly pick it automatically whenever generated code
    /// converts that type pair.
    /// </summary>
    [UserMapping(Default = true)]
    private static ESPermission? ToESPermissionNotNullToNullable(PermissionUi? source)
    {
        return ToESPermission(source);
    }
    [UserMapping(Default = true)]
    private static Microsoft365SecurityAntiMalwarePolicy? ToMicrosoft365SecurityAntiMalwarePolicyNotNullToNotNull(Microsoft365SecurityAntiMalwarePolicyUi? source)
    {
        return ToMicrosoft365SecurityAntiMalwarePolicy(source);
    }
    [UserMapping(Default = true)]
    private static Microsoft365SecurityAntiPhishPolicy? ToMicrosoft365SecurityAntiPhishPolicyNotNullToNotNull(Microsoft365SecurityAntiPhishPolicyUi? source)
    {
        return ToMicrosoft365SecurityAntiPhishPolicy(source);
    }
    [UserMapping(Default = true)]
    private static Microsoft365SecurityAntiSpamPolicy? ToMicrosoft365SecurityAntiSpamPolicyNotNullToNotNull(Microsoft365SecurityAntiSpamPolicyUi? source)
    {
        return ToMicrosoft365SecurityAntiSpamPolicy(source);
    }
    [UserMapping(Default = true)]
    private static RdsCollectionCustomSetting? ToRdsCollectionCustomSettingNotNullToNullable(RdsCollectionCustomSettingUi? source)
    {
        return ToRdsCollectionCustomSetting(source);
    }
    [UserMapping(Default = true)]
    private static RdsCollectionSettings? ToRdsCollectionSettingsNotNullToNotNull(RdsCollectionSettingsUi? source)
    {
        return ToRdsCollectionSettings(source);
    }
    [UserMapping(Default = true)]
    private static CertificationSkillsetAssignment? ToCertificationSkillsetAssignmentNotNullToNullable(CertificationSkillsetAssignmentUi? source)
    {
        return ToCertificationSkillsetAssignment(source);
    }
    [UserMapping(Default = true)]
    private static UserSkillAssignment? ToUserSkillAssignmentNotNullToNullable(UserSkillAssignmentUi? source)
    {
        return ToUserSkillAssignment(source);
    }
    /// <summary>
    /// From here on, the wrappers map in the opposite direction, turning server-side types into
    /// their UI or documentation counterparts.
    /// </summary>
    [UserMapping(Default = true)]
    private static Dto.Settings.AgentModels.AgentModelEndpoint? ToAgentModelEndpointNullableToNotNull(EnterpriseServer.Base.AgentModel.AgentModelEndpoint? source)
    {
        return ToAgentModelEndpoint(source);
    }
    [UserMapping(Default = true)]
    private static ArchivedAssetLogsUi? ToArchivedAssetLogsUiNullableToNotNull(EnterpriseServer.Base.AssetManager.ArchivedAssetLogs? source)
    {
        return ToArchivedAssetLogsUi(source);
    }
    [UserMapping(Default = true)]
    private static ArchivedAssetPropertiesUi? ToArchivedAssetPropertiesUiNullableToNotNull(EnterpriseServer.Base.AssetManager.ArchivedAssetProperties? source)
    {
        return ToArchivedAssetPropertiesUi(source);
    }
    [UserMapping(Default = true)]
    private static DocTag? ToDocTagNullableToNotNull(EnterpriseServer.Base.AssetManager.ArchivedAssetTags? source)
    {
        return ToDocTag(source);
    }
    /// <summary>
    /// There are two overloads with the same name and target type. They differ only in the source
    /// type, the predecessor property or the current asset property, and overload resolution picks
    /// the matching one.
    /// </summary>
    [UserMapping(Default = true)]
    private static AssetManagerAssetPropertyUi? ToAssetManagerAssetPropertyUiNullableToNotNull(EnterpriseServer.Base.AssetManager.AssetManagerAssetPredecessorProperty? source)
    {
        return ToAssetManagerAssetPropertyUi(source);
    }
    [UserMapping(Default = true)]
    private static AssetManagerAssetPropertyUi? ToAssetManagerAssetPropertyUiNullableToNotNull(EnterpriseServer.Base.AssetManager.AssetManagerAssetProperty? source)
    {
        return ToAssetManagerAssetPropertyUi(source);
    }
    [UserMapping(Default = true)]
    private static AssetManagerAssetTypePropertyUi? ToAssetManagerAssetTypePropertyUiNullableToNotNull(EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty? source)
    {
        return ToAssetManagerAssetTypePropertyUi(source);
    }
}
