/*
 * Converts between UserSettings key-value bags and the portal's system-policy and web-policy DTOs,
 * as one part of the partial static WebMapper. Each public To…Ui method returns null for null
 * input, lets a Mapperly-declared Core partial build the object, then reads individual setting
 * keys by hand, falling back to empty strings or default constants when a key is absent or
 * unparsable. The reverse ToUserSettings methods create a new UserSettings, write hand-converted
 * keys in a local Construct function, and then pass that same instance to a generated Fill
 * partial. Helpers at the top parse enums and booleans, expand flag enums into strings, and map
 * profile-disk items to text keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using RdsPredefinedProfileDiskItems = TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds.PredefinedProfileDiskItems;
using SystemPoliciesOsPolicyUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies.OsPolicyUi;
using SystemPoliciesIpGeolocationPolicyUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies.IpGeolocationPolicyUi;
using WebPoliciesDomainPolicyUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.DomainPolicyUi;
using WebPoliciesPublicSuffixListInfoUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.PublicSuffixListInfoUi;
using WebPoliciesPublicSuffixSyncResultUi = TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.PublicSuffixSyncResultUi;
using DtoUsernamePolicy = TalleRex.Core.WebPortal.Dto.Settings.Policies.UsernamePolicyUi;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Providers.Base;
using DtoOrganizations = TalleRex.Core.WebPortal.Dto.Organizations;
using DtoSettings = TalleRex.Core.WebPortal.Dto.Settings;
using DtoUsers = TalleRex.Core.WebPortal.Dto.Users;
using DtoWeb = TalleRex.Core.WebPortal.Dto.Web;
using Database = TalleRex.Providers.Base.Database;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Null or empty input yields defaultValue, which is the zero value of T unless one is passed.
    /// Any other text goes to Enum.Parse, which is case-sensitive, also accepts numeric strings,
    /// and throws ArgumentException for unknown names. For example, DayOfWeek from "Monday" gives
    /// Monday, and from "" gives Sunday.
    /// </summary>
    private static T ParseEnum<T>(string value, T defaultValue = default) where T : struct
    {
        if (string.IsNullOrEmpty(value))
            return defaultValue;

        return Enum.Parse<T>(value);
    }

    /// <summary>
    /// Uses Convert.ToBoolean with the invariant culture. It accepts "True" or "False" in any case
    /// with surrounding whitespace, returns false for null, and throws FormatException for other
    /// text such as "1" or "yes".
    /// </summary>
    private static bool ToBoolean(string value)
    {
        return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns selectFunc applied to every declared member whose bits are all set in value, in
    /// Enum.GetValues order. With A=1, B=2 and C=4, the value A|C gives [f(A), f(C)]. A member
    /// equal to 0 always passes HasFlag, so it is always included, and so is any declared combined
    /// member whose bits are all present.
    /// </summary>
    private static string[] GetStringsFromEnum<T>(T value, Func<T, string> selectFunc)
        where T : Enum =>
        [
            .. Enum.GetValues(typeof(T))
            .Cast<T>()
            .Where(x => value.HasFlag(x))
            .Select(selectFunc)
        ];

    /// <summary>
    /// Reverse lookup by linear scan over the table below. DesktopFolder gives "desktop". First
    /// throws InvalidOperationException when no single entry equals items, for example a
    /// combination of two flags.
    /// </summary>
    private static string GetKeyByValue(RdsPredefinedProfileDiskItems items)
    {
        return PredefinedProfileDiskItemsByKey.First(x => x.Value == items).Key;
    }

    /// <summary>
    /// A new dictionary is built on every access, so callers cannot alter the shared table. Its
    /// nine keys are lower case, some contain spaces, and the default comparer makes lookups
    /// case-sensitive.
    /// </summary>
    private static IDictionary<string, RdsPredefinedProfileDiskItems> PredefinedProfileDiskItemsByKey
    {
        get => new Dictionary<string, RdsPredefinedProfileDiskItems>
        {
                    ["contacts"] = RdsPredefinedProfileDiskItems.Contacts,
                    ["desktop"] = RdsPredefinedProfileDiskItems.DesktopFolder,
                    ["documents"] = RdsPredefinedProfileDiskItems.Documents,
                    ["downloads"] = RdsPredefinedProfileDiskItems.Downloads,
                    ["links"] = RdsPredefinedProfileDiskItems.Links,
                    ["music"] = RdsPredefinedProfileDiskItems.Music,
                    ["pictures"] = RdsPredefinedProfileDiskItems.Pictures,
                    ["roaming user profile data"] = RdsPredefinedProfileDiskItems.RoamingUserProfileData,
                    ["user registry data"] = RdsPredefinedProfileDiskItems.UserRegistryData
        };
    }

    #region SystemPolicies
    /// <summary>
    /// Mapperly supplies the body. The public wrapper below adds the username-policy field that
    /// needs parsing.
    /// </summary>
    private static partial SystemPoliciesOsPolicyUi? ToOsPolicyUiCore(UserSettings? source);

    public static SystemPoliciesOsPolicyUi? ToOsPolicyUi(UserSettings? source)
    {
        if (source is null)
            return null;

        var target = ToOsPolicyUiCore(source);
        // The raw setting text is parsed into a username policy and converted to the DTO shape.
        // The whole chain runs inside Safe.
        target.OdbcDnsPolicy = Safe(() => ToUsernamePolicyUi(UsernamePolicyHelper.ParseUsernamePolicy(source[UserSettings.OS_POLICY_DNS_NAME_POLICY])));

        return target;
    }

    /// <summary>
    /// Overload chosen by the static type of source. Mapperly fills the remaining mapped members
    /// into an existing instance.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(SystemPoliciesOsPolicyUi? source, [MappingTarget] UserSettings target);

    public static UserSettings? ToUserSettings(SystemPoliciesOsPolicyUi? source)
    {
        if (source is null)
            return null;

        // The hand-converted key is written first, then the generated fill runs on the same
        // object.
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);

        return target;

        static UserSettings Construct(SystemPoliciesOsPolicyUi src)
        {
            var dst = new UserSettings();
            // Mirrors the read path: the DTO policy goes back to the domain type and is formatted
            // as the stored string.
            dst[UserSettings.OS_POLICY_DNS_NAME_POLICY] = UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(src.OdbcDnsPolicy));
            return dst;
        }
    }

    private static partial SystemPoliciesIpGeolocationPolicyUi? ToIpGeolocationPolicyUiCore(UserSettings? source);

    public static SystemPoliciesIpGeolocationPolicyUi? ToIpGeolocationPolicyUi(UserSettings? source)
    {
        if (source is null)
            return null;

        var target = ToIpGeolocationPolicyUiCore(source);
        // Convert.ToBoolean without a provider returns false when the key is missing and throws on
        // text other than True or False. That throw happens inside Safe.
        target.GeolocationApiEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.IP_GEOLOCATION_POLICY_ENABLE_API]));
        // A missing key is stored in the DTO as "", not null, so the UI always receives a string.
        target.GeolocationApiKey = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_API_KEY] ?? string.Empty);
        // A missing or non-numeric value falls back to the default constant, so "7" gives 7 and
        // "abc" gives the default. Failure here never throws.
        target.GeolocationRefreshDays = Eval(() => int.TryParse(source[UserSettings.IP_GEOLOCATION_POLICY_NUMBER_OF_DAYS_BETWEEN_IP_REFRESH], out var value) ? value : UserSettings.IpGeolocationPolicy_NumberOfDaysBetweenIpRefreshDefaultValue);
        target.AzureMapsApiKey = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_API_KEY] ?? string.Empty);
        target.AzureMapsSasTenantId = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_TENANT_ID] ?? string.Empty);
        target.AzureMapsSasClientId = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_ID] ?? string.Empty);
        target.AzureMapsSasClientSecret = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_SECRET] ?? string.Empty);
        target.AzureMapsSubscriptionId = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SUBSCRIPTION_ID] ?? string.Empty);
        target.AzureMapsResourceGroup = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_RESOURCE_GROUP] ?? string.Empty);
        target.AzureMapsAccountName = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_ACCOUNT_NAME] ?? string.Empty);
        target.AzureMapsManagedIdentityPrincipalId = Safe(() => source[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_MANAGED_IDENTITY_PRINCIPAL_ID] ?? string.Empty);

        return target;
    }

    private static partial void FillUserSettingsTypeCore(SystemPoliciesIpGeolocationPolicyUi? source, [MappingTarget] UserSettings target);

    public static UserSettings? ToUserSettings(SystemPoliciesIpGeolocationPolicyUi? source)
    {
        if (source is null)
            return null;

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);

        return target;

        static UserSettings Construct(SystemPoliciesIpGeolocationPolicyUi src)
        {
            var dst = new UserSettings();
            // bool.ToString writes "True" or "False", which Convert.ToBoolean on the read path
            // accepts.
            dst[UserSettings.IP_GEOLOCATION_POLICY_ENABLE_API] = src.GeolocationApiEnabled.ToString();
            // Null becomes "" and surrounding spaces are trimmed. The same pattern is used for
            // every key and secret below.
            dst[UserSettings.IP_GEOLOCATION_POLICY_API_KEY] = (src.GeolocationApiKey ?? string.Empty).Trim();
            // int.ToString produces digits that int.TryParse reads back in
            // ToIpGeolocationPolicyUi.
            dst[UserSettings.IP_GEOLOCATION_POLICY_NUMBER_OF_DAYS_BETWEEN_IP_REFRESH] = src.GeolocationRefreshDays.ToString();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_API_KEY] = (src.AzureMapsApiKey ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_TENANT_ID] = (src.AzureMapsSasTenantId ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_ID] = (src.AzureMapsSasClientId ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_SECRET] = (src.AzureMapsSasClientSecret ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SUBSCRIPTION_ID] = (src.AzureMapsSubscriptionId ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_RESOURCE_GROUP] = (src.AzureMapsResourceGroup ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_ACCOUNT_NAME] = (src.AzureMapsAccountName ?? string.Empty).Trim();
            dst[UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_MANAGED_IDENTITY_PRINCIPAL_ID] = (src.AzureMapsManagedIdentityPrincipalId ?? string.Empty).Trim();
            return dst;
        }
    }
    #endregion

    #region WebPolicies
    private static partial WebPoliciesDomainPolicyUi? ToDomainPolicyUiCore(UserSettings? source);

    public static WebPoliciesDomainPolicyUi? ToDomainPolicyUi(UserSettings? source)
    {
        if (source is null)
            return null;

        var target = ToDomainPolicyUiCore(source);
        // As with the geolocation flag, a missing key reads as false.
        target.WhoisApiEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.DOMAIN_POLICY_USE_WHOIS_XML_API]));
        target.WhoisApiKey = Safe(() => source[UserSettings.DOMAIN_POLICY_WHOIS_XML_API_KEY] ?? string.Empty);
        target.RefreshFrequencyDays = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_NUMBER_OF_DAYS_BETWEEN_DOMAIN_REFRESH], out var value) ? value : UserSettings.DomainPolicy_NumberOfDaysBetweenDomainRefreshDefaultValue);
        // A missing key is replaced by "True" before conversion, so this flag and
        // CreateInstantAlias default to enabled while WhoisApiEnabled defaults to disabled.
        target.CreateNewWebsite = Safe(() => Convert.ToBoolean(source[UserSettings.DOMAIN_POLICY_CREATE_NEW_WEBSITE] ?? "True"));
        target.CreateInstantAlias = Safe(() => Convert.ToBoolean(source[UserSettings.DOMAIN_POLICY_CREATE_INSTANT_ALIAS] ?? "True"));
        target.WidgetSettingsDomainsExpiringThreshold = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_WIDGET_SETTINGS_DOMAINS_EXPIRING_THRESHOLD], out var value) ? value : UserSettings.DomainPolicy_WidgetSettingsDomainsExpiringThresholdDefaultValue);
        // Like the other numeric fields here, an unparsable port falls back to its default
        // constant. No range check is applied, so 0 or a negative stored value passes through.
        target.WhoisQueryPort = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_PORT], out var value) ? value : UserSettings.DomainPolicy_WhoisQueryPortDefaultValue);
        target.WhoisQueryTimeoutMs = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_TIMEOUT_MS], out var value) ? value : UserSettings.DomainPolicy_WhoisQueryTimeoutMsDefaultValue);
        target.WhoisQueryRetries = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_RETRIES], out var value) ? value : UserSettings.DomainPolicy_WhoisQueryRetriesDefaultValue);
        target.WhoisDirectTcpTimeoutMs = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_WHOIS_DIRECT_TCP_TIMEOUT_MS], out var value) ? value : UserSettings.DomainPolicy_WhoisDirectTcpTimeoutMsDefaultValue);
        // Only null triggers the default resolver list. A stored empty string stays empty.
        target.ExternalDnsResolvers = Safe(() => source[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS] ?? UserSettings.DomainPolicy_ExternalDnsResolversDefaultValue);
        target.ExternalDnsTimeoutMs = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_TIMEOUT_MS], out var value) ? value : UserSettings.DomainPolicy_ExternalDnsTimeoutMsDefaultValue);
        target.ExternalDnsRetries = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RETRIES], out var value) ? value : UserSettings.DomainPolicy_ExternalDnsRetriesDefaultValue);
        target.NewlyRegisteredDomainDays = Eval(() => int.TryParse(source[UserSettings.DOMAIN_POLICY_NEWLY_REGISTERED_DOMAIN_DAYS], out var value) ? value : UserSettings.DomainPolicy_NewlyRegisteredDomainDaysDefaultValue);
        // bool.TryParse falls back to the default on bad text such as "yes", whereas the
        // Convert.ToBoolean fields above throw inside Safe.
        target.PublicSuffixIncludePrivate = Eval(() => bool.TryParse(source[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_INCLUDE_PRIVATE], out var value) ? value : UserSettings.DomainPolicy_PublicSuffixIncludePrivateDefaultValue);
        target.PublicSuffixLocalAdditions = Safe(() => source[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_LOCAL_ADDITIONS] ?? string.Empty);
        target.PublicSuffixAutoSync = Eval(() => bool.TryParse(source[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_AUTO_SYNC], out var value) ? value : UserSettings.DomainPolicy_PublicSuffixAutoSyncDefaultValue);

        return target;
    }

    /// <summary>
    /// Entirely generated, with no hand-written post-processing.
    /// </summary>
    public static partial WebPoliciesPublicSuffixListInfoUi? ToPublicSuffixListInfoUi(PublicSuffixListInfo? source);

    /// <summary>
    /// Also entirely generated.
    /// </summary>
    public static partial WebPoliciesPublicSuffixSyncResultUi? ToPublicSuffixSyncResultUi(PublicSuffixSyncResult? source);

    /// <summary>
    /// Generated fill for the domain policy DTO, selected by the static type of source like the
    /// other two overloads.
    /// </summary>
    private static partial void FillUserSettingsTypeCore(WebPoliciesDomainPolicyUi? source, [MappingTarget] UserSettings target);
    #endregion

}
