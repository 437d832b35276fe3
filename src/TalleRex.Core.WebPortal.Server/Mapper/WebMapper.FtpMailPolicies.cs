/*
 * Converts between the portal's policy view models and the string-keyed UserSettings store, and
 * between JSON text and HTTP header lists. Each method that produces UserSettings follows the same
 * order: a local Construct writes the keyed strings, then a generated FillUserSettingsTypeCore
 * copies plain members onto that same instance. The reverse direction first runs a generated Core
 * mapping, then overwrites the fields that need parsing, with each read wrapped in Safe. Username
 * and password policies are stored in the text form produced by their helper classes and parsed
 * back with those same helpers. Header lists travel as JSON, and unreadable text becomes an empty
 * list.
 */
using Riok.Mapperly.Abstractions;
using Azure.Core;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Web;
using HttpHeader = TalleRex.Providers.Base.Web.HttpHeader;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mail;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    [MapperIgnoreTarget(nameof(UserSettings.AccessExpiryOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.AccessPolicyOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.ProductEligibilityPolicyOffset))]

    //DomainPolicyUi
    [UserMapping]
    public static UserSettings? ToUserSettings(this DomainPolicyUi? source)
    {
        // Every value is stored as a string under a key constant; booleans become "True" or
        // "False" through ToString.
        UserSettings Construct(DomainPolicyUi src)
        {
            var s = new UserSettings();

            s[UserSettings.DOMAIN_POLICY_USE_WHOIS_XML_API] = src.WhoisApiEnabled.ToString();
            // A null key becomes an empty string and surrounding whitespace is dropped, so " abc "
            // is stored as "abc".
            s[UserSettings.DOMAIN_POLICY_WHOIS_XML_API_KEY] = (src.WhoisApiKey ?? string.Empty).Trim();
            s[UserSettings.DOMAIN_POLICY_NUMBER_OF_DAYS_BETWEEN_DOMAIN_REFRESH] = src.RefreshFrequencyDays.ToString();
            s[UserSettings.DOMAIN_POLICY_CREATE_NEW_WEBSITE] = src.CreateNewWebsite.ToString();
            s[UserSettings.DOMAIN_POLICY_CREATE_INSTANT_ALIAS] = src.CreateInstantAlias.ToString();
            // These four numbers are formatted with the current culture, while the DNS and
            // domain-age numbers below use the invariant culture.
            s[UserSettings.DOMAIN_POLICY_WIDGET_SETTINGS_DOMAINS_EXPIRING_THRESHOLD] = src.WidgetSettingsDomainsExpiringThreshold.ToString(CultureInfo.CurrentCulture);
            s[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_PORT] = src.WhoisQueryPort.ToString(CultureInfo.CurrentCulture);
            s[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_TIMEOUT_MS] = src.WhoisQueryTimeoutMs.ToString(CultureInfo.CurrentCulture);
            s[UserSettings.DOMAIN_POLICY_WHOIS_QUERY_RETRIES] = src.WhoisQueryRetries.ToString(CultureInfo.CurrentCulture);
            s[UserSettings.DOMAIN_POLICY_WHOIS_DIRECT_TCP_TIMEOUT_MS] = src.WhoisDirectTcpTimeoutMs.ToString(CultureInfo.CurrentCulture);
            // The raw resolver text is parsed into a resolver list and then normalized back into
            // one string, so the stored value is the normalized form rather than the text as
            // typed.
            s[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS] = ExternalDnsResolverList.Normalize(ExternalDnsResolverList.Parse(src.ExternalDnsResolvers).Resolvers);
            s[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_TIMEOUT_MS] = src.ExternalDnsTimeoutMs.ToString(CultureInfo.InvariantCulture);
            s[UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RETRIES] = src.ExternalDnsRetries.ToString(CultureInfo.InvariantCulture);
            s[UserSettings.DOMAIN_POLICY_NEWLY_REGISTERED_DOMAIN_DAYS] = src.NewlyRegisteredDomainDays.ToString(CultureInfo.InvariantCulture);
            s[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_INCLUDE_PRIVATE] = src.PublicSuffixIncludePrivate.ToString();
            s[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_LOCAL_ADDITIONS] = (src.PublicSuffixLocalAdditions ?? string.Empty).Trim();
            s[UserSettings.DOMAIN_POLICY_PUBLIC_SUFFIX_AUTO_SYNC] = src.PublicSuffixAutoSync.ToString();
            return s;
        }

        if (source is null) return null;

        // Construct runs before the generated fill, which then writes into the same instance that
        // already holds the keyed values.
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    /// <summary>
    /// The three offset members of UserSettings are left out of the generated mapping; the
    /// policy-specific fields are then set by hand in ToFtpPolicyUi.
    /// </summary>
    [MapperIgnoreSource(nameof(UserSettings.AccessExpiryOffsets))]
    [MapperIgnoreSource(nameof(UserSettings.AccessPolicyOffsets))]
    [MapperIgnoreSource(nameof(UserSettings.ProductEligibilityPolicyOffset))]
    private static partial FtpPolicyUi? ToFtpPolicyUiCore(UserSettings? source);

    //FtpPolicyUi
    [UserMapping]
    public static FtpPolicyUi? ToFtpPolicyUi(this UserSettings? source)
    {
        if (source is null) return null;
        var t = ToFtpPolicyUiCore(source);
        // Convert.ToBoolean reads a null entry as false and accepts "True" or "False" in any
        // letter case; any other text throws FormatException inside the Safe call.
        t.IsCustomerAllowedUnlockUser = Safe(() => Convert.ToBoolean((source)[UserSettings.FTP_POLICY_IS_CUSTOMER_ALLOWED_TO_UNLOCK_FTP_USER]));
        t.AccountNamePolicy = Safe(() => ToUsernamePolicyUi(UsernamePolicyHelper.ParseUsernamePolicy((source)[UserSettings.FTP_POLICY_ACCOUNT_NAME_POLICY])));
        t.AccounPasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy((source)[UserSettings.FTP_POLICY_ACCOUNT_PASSWORD_POLICY], false, false, true)));
        // Convert.ToInt32 turns a null entry into 0, so a missing key reads as zero days.
        t.MaxInactiveDaysUntilDeactivation = Safe(() => Convert.ToInt32((source)[UserSettings.FTP_POLICY_MAX_INACTIVE_DAYS_UNTIL_DEACTIVATION]));
        return t;
    }

    [MapperIgnoreTarget(nameof(UserSettings.AccessExpiryOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.AccessPolicyOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.ProductEligibilityPolicyOffset))]
    private static partial void FillUserSettingsTypeCore(FtpPolicyUi? source, [MappingTarget] UserSettings target);

    [UserMapping]
    public static UserSettings? ToUserSettings(this FtpPolicyUi? source)
    {
        UserSettings Construct(FtpPolicyUi src)
        {
            var s = new UserSettings();

            s[UserSettings.FTP_POLICY_IS_CUSTOMER_ALLOWED_TO_UNLOCK_FTP_USER] = src.IsCustomerAllowedUnlockUser.ToString();
            // The UI username policy is converted back to the domain type and serialized by
            // UsernamePolicyHelper, whose ParseUsernamePolicy reads it back in ToFtpPolicyUi.
            s[UserSettings.FTP_POLICY_ACCOUNT_NAME_POLICY] = UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(src.AccountNamePolicy));
            s[UserSettings.FTP_POLICY_ACCOUNT_PASSWORD_POLICY] = UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(src.AccounPasswordPolicy), false, false, false);
            // Written with ToString in the current culture, which is also the culture
            // Convert.ToInt32 uses when ToFtpPolicyUi reads it back.
            s[UserSettings.FTP_POLICY_MAX_INACTIVE_DAYS_UNTIL_DEACTIVATION] = src.MaxInactiveDaysUntilDeactivation.ToString();
            return s;
        }

        if (source is null) return null;

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    [MapperIgnoreSource(nameof(UserSettings.AccessExpiryOffsets))]
    [MapperIgnoreSource(nameof(UserSettings.AccessPolicyOffsets))]
    [MapperIgnoreSource(nameof(UserSettings.ProductEligibilityPolicyOffset))]
    private static partial MailPolicyUi? ToMailPolicyUiCore(UserSettings? source);

    //MailPolicyUi
    [UserMapping]
    public static MailPolicyUi? ToMailPolicyUi(this UserSettings? source)
    {
        if (source is null) return null;
        var t = ToMailPolicyUiCore(source);
        // The catch-all name is taken exactly as stored, with no parsing or conversion.
        t.CatchAllName = Safe(() => (source)[UserSettings.MAIL_POLICY_CATCH_ALL_NAME]);
        t.AccountNamePolicy = Safe(() => ToUsernamePolicyUi(UsernamePolicyHelper.ParseUsernamePolicy((source)[UserSettings.MAIL_POLICY_ACCOUNT_NAME_POLICY])));
        t.AccounPasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy((source)[UserSettings.MAIL_POLICY_ACCOUNT_PASSWORD_POLICY], false, false, true)));
        return t;

    }

    [MapperIgnoreTarget(nameof(UserSettings.AccessExpiryOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.AccessPolicyOffsets))]
    [MapperIgnoreTarget(nameof(UserSettings.ProductEligibilityPolicyOffset))]
    private static partial void FillUserSettingsTypeCore(MailPolicyUi? source, [MappingTarget] UserSettings target);

    [UserMapping]
    public static UserSettings? ToUserSettings(this MailPolicyUi? source)
    {
        UserSettings Construct(MailPolicyUi src)
        {
            var s = new UserSettings();

            s[UserSettings.MAIL_POLICY_ACCOUNT_NAME_POLICY] = UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(src.AccountNamePolicy));
            s[UserSettings.MAIL_POLICY_ACCOUNT_PASSWORD_POLICY] = UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(src.AccounPasswordPolicy), false, false, false);
            // Stored as given, without trimming or a null substitute, unlike the free-text values
            // in the domain policy mapping.
            s[UserSettings.MAIL_POLICY_CATCH_ALL_NAME] = src.CatchAllName;
            return s;
        }

        if (source is null) return null;

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }


    [UserMapping]
    public static List<HttpHeader> ToListHttpHeader(this string? source)
    {
        // Returns an empty list both when the text is not valid JSON (through the catch) and when
        // it is the JSON literal null, for which DeserializeObject yields null. For example,
        // "null" gives an empty list, while a JSON array of header objects gives those headers.
        List<HttpHeader> Construct(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<List<HttpHeader>>(json) ?? [];
            }
            catch
            {
                return [];
            }
        }
        // A null input also maps to an empty list, so this method never returns null.
        if (source is null) return [];
        var target = Construct(source) ?? [];
        return target;

    }

    /// <summary>
    /// Unlike ToListHttpHeader, a null list maps to null rather than to "[]"; an empty list
    /// serializes to "[]".
    /// </summary>
    [UserMapping]
    public static string? ToStringValue(this List<HttpHeader>? source)
    {
        string? Construct(List<HttpHeader> src)
        {
            return JsonConvert.SerializeObject(src);
        }
        if (source is null) return null;
        var target = Construct(source);
        return target;

    }


    /// <summary>
    /// RequiredMappingStrategy.Both makes Mapperly report any member on either side that is left
    /// unmapped; ForSSLOnly to SslOnly is the one explicit pairing between differently named
    /// members.
    /// </summary>
    [UserMapping]
    [MapperRequiredMapping(RequiredMappingStrategy.Both)]
    [MapProperty(nameof(HttpHeader.ForSSLOnly), nameof(HttpHeaderUi.SslOnly))]
    public static partial HttpHeaderUi? ToHttpHeaderUi(this HttpHeader? source);

    /// <summary>
    /// Mirrors ToHttpHeaderUi, mapping SslOnly back to ForSSLOnly under the same strictness.
    /// </summary>
    [UserMapping]
    [MapperRequiredMapping(RequiredMappingStrategy.Both)]
    [MapProperty(nameof(HttpHeaderUi.SslOnly), nameof(HttpHeader.ForSSLOnly))]
    public static partial HttpHeader? ToHttpHeader(this HttpHeaderUi? source);

    /// <summary>
    /// Mapperly generates the body, copying matching members from the settings into an already
    /// created WebPolicyUi instead of returning a new one.
    /// </summary>
    private static partial void FillWebPolicyUiCore(UserSettings? source, [MappingTarget] WebPolicyUi target);
}
