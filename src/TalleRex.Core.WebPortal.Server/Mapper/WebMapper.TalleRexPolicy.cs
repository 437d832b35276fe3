/*
 * Converts policy settings between the flat UserSettings key/value store and the UI DTOs used by
 * the web portal. It covers three policies: the portal Let's Encrypt policy, the TalleRex policy
 * and the extended password policy embedded in it. Each read checks for null, runs a
 * Mapperly-generated core mapping, and then overwrites keyed values by hand, with each read
 * wrapped in Safe and parsed through StringHelper. Each write goes the other way: a local
 * Construct fills the keyed entries as strings, and a generated Fill method then copies the
 * remaining members onto that same UserSettings instance. The keys and formats written by each
 * ToUserSettings match those its read counterpart parses.
 */
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Returns null for a null source. Otherwise the generated core mapping creates the object, and
    /// the lines below replace its Let's Encrypt fields with values read from UserSettings keys.
    /// These fall into portal, WebDav and core WebDav groups, each with an enabled flag, a site
    /// name override, an HTTPS port and an acknowledged flag.
    /// </summary>
    public static PortalLetsEncryptPolicyUi? ToPortalLetsEncryptPolicyUi(UserSettings? source)
    {
        if (source is null) return null;
        var result = ToPortalLetsEncryptPolicyUiCore(source);

        // Booleans are read with StringHelper.ToBooleanCc and text with ToString, the inverse of
        // the ToStringCc and raw writes in ToUserSettings below.
        result.Email = Safe(() => source[UserSettings.PORTAL_LETS_ENCRYPT_EMAIL].ToString());
        result.PortalEnabled = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_ENABLED]));
        result.PortalSiteNameOverride = Safe(() => source[UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_SITE_NAME_OVERRIDE].ToString());
        // StringHelper.ToInt yields a nullable int, and a lifted comparison with null is false. So
        // any stored value for which ToInt yields null, zero or a negative number falls back to
        // 443; for example, "8443" gives 8443 and "0" gives 443. The key is parsed twice, once for
        // the test and once for the value.
        result.PortalHttpsPort = Safe(() => (StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_HTTPS_PORT]) > 0 ? StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_HTTPS_PORT]) : 443)!.Value);
        result.PortalAcknowledged = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_ACKNOWLEDGED]));

        // The WebDav and core WebDav blocks repeat the portal rules, including the 443 port
        // fallback, against their own keys.
        result.WebDavEnabled = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_ENABLED]));
        result.WebDavSiteNameOverride = Safe(() => source[UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_SITE_NAME_OVERRIDE].ToString());
        result.WebDavHttpsPort = Safe(() => (StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_HTTPS_PORT]) > 0 ? StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_HTTPS_PORT]) : 443)!.Value);
        result.WebDavAcknowledged = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_ACKNOWLEDGED]));

        result.CoreWebDavEnabled = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ENABLED]));
        result.CoreWebDavSiteNameOverride = Safe(() => source[UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_SITE_NAME_OVERRIDE].ToString());
        result.CoreWebDavHttpsPort = Safe(() => (StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_HTTPS_PORT]) > 0 ? StringHelper.ToInt(source[UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_HTTPS_PORT]) : 443)!.Value);
        result.CoreWebDavAcknowledged = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ACKNOWLEDGED]));

        return result;
    }

    /// <summary>
    /// Mapperly generates this copy of the remaining members onto an existing UserSettings;
    /// PfxKeyPair and members marked obsolete are not copied.
    /// </summary>
    [MapperIgnoreSource(nameof(PortalLetsEncryptPolicyUi.PfxKeyPair)), MapperIgnoreObsoleteMembers]
    private static partial void FillUserSettingsTypeCore(PortalLetsEncryptPolicyUi? source, UserSettings target);

    /// <summary>
    /// Null in gives null out; otherwise it builds the keyed entries and then lets the generated
    /// method add the rest.
    /// </summary>
    public static UserSettings? ToUserSettings(PortalLetsEncryptPolicyUi? source)
    {
        // Local builder that writes every Let's Encrypt key, with booleans and ports as strings
        // via StringHelper.ToStringCc and the email and site name overrides unchanged. A port that
        // was read back as the 443 fallback is therefore stored explicitly as "443".
        UserSettings Construct(PortalLetsEncryptPolicyUi src) => new()
        {
            [UserSettings.PORTAL_LETS_ENCRYPT_EMAIL] = src.Email,
            [UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_ENABLED] = StringHelper.ToStringCc(src.PortalEnabled),
            [UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_SITE_NAME_OVERRIDE] = src.PortalSiteNameOverride,
            [UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_HTTPS_PORT] = StringHelper.ToStringCc(src.PortalHttpsPort),
            [UserSettings.PORTAL_LETS_ENCRYPT_PORTAL_ACKNOWLEDGED] = StringHelper.ToStringCc(src.PortalAcknowledged),
            [UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_ENABLED] = StringHelper.ToStringCc(src.WebDavEnabled),
            [UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_SITE_NAME_OVERRIDE] = src.WebDavSiteNameOverride,
            [UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_HTTPS_PORT] = StringHelper.ToStringCc(src.WebDavHttpsPort),
            [UserSettings.PORTAL_LETS_ENCRYPT_WEBDAV_ACKNOWLEDGED] = StringHelper.ToStringCc(src.WebDavAcknowledged),
            [UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ENABLED] = StringHelper.ToStringCc(src.CoreWebDavEnabled),
            [UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_SITE_NAME_OVERRIDE] = src.CoreWebDavSiteNameOverride,
            [UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_HTTPS_PORT] = StringHelper.ToStringCc(src.CoreWebDavHttpsPort),
            [UserSettings.PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ACKNOWLEDGED] = StringHelper.ToStringCc(src.CoreWebDavAcknowledged),
        };

        if (source is null) return null;
        var result = Construct(source);
        // Runs after Construct on the same instance, so anything the generated mapping assigns is
        // written after the keyed entries.
        FillUserSettingsTypeCore(source, result);
        return result;
    }

    /// <summary>
    /// Generated mapping from the server password policy to its UI form; the listed source members,
    /// such as the password fields and expiry data, are not copied to the UI.
    /// </summary>
    [MapperIgnoreSource(nameof(UserPasswordPolicyExtended.OverrideCountryForSms)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.OverrideCountryCodeForSms)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.Password)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.PasswordConfirm)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.NotEqualToAccountName)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.PasswordExpireInDays)),
        MapperIgnoreSource(nameof(UserPasswordPolicyExtended.Expired))]
    public static partial PasswordPolicyExtendedUi? ToPasswordPolicyExtendedUi(UserPasswordPolicyExtended? source);

    /// <summary>
    /// Reverse generated mapping. The listed target members are not assigned and keep whatever
    /// construction of UserPasswordPolicyExtended gives them, so password text, expiry and SMS
    /// country overrides are not taken from the UI object here.
    /// </summary>
    [MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.Password)),
        MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.PasswordConfirm)),
        MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.Expired)),
        MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.OverrideCountryForSms)),
        MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.OverrideCountryCodeForSms)),
        MapperIgnoreTarget(nameof(UserPasswordPolicyExtended.NotEqualToAccountName))]
    public static partial UserPasswordPolicyExtended? ToUserPasswordPolicyExtended(PasswordPolicyExtendedUi? source);

    // --- Tallerex Policy logic ---
    [MapperIgnoreSource(nameof(UserSettings.TalleRex_POLICY_SESSION_AUTH_LIMIT)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_PASSWORD_POLICY)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_ALLOW_ONLY_ONE_ORG_PER_SPACE)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS)),
        MapperIgnoreSource(nameof(UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS_ENABLED))]
    private static partial TalleRexPolicyUi? ToTalleRexPolicyUiCore(UserSettings? source);
    /// <summary>
    /// Null gives null; otherwise the generated core mapping, which skips the keys listed on it, is
    /// followed by hand-parsed values for exactly those keys.
    /// </summary>
    public static TalleRexPolicyUi? ToTalleRexPolicyUi(UserSettings? source)
    {
        if (source is null) return null;
        var result = ToTalleRexPolicyUiCore(source);
        // Only a missing key (null) defaults to "20"; an empty stored string is passed to ParseInt
        // as is.
        result.SessionLimit = Safe(() => ParseInt(source[UserSettings.TalleRex_POLICY_SESSION_AUTH_LIMIT] ?? "20"));
        result.PwnedDbConnectionString = Safe(() => source[UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING]);
        // There is no separate stored flag: the feature counts as enabled whenever a non-empty
        // connection string is stored, which matches ToUserSettings writing null when it is
        // disabled.
        result.PwnedDbEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING]));
        result.MaximumNumberOfPasswordResetRemindersEnabled =Safe(() => StringHelper.ToBooleanCc(source[UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS_ENABLED]));
        // A value that int.TryParse rejects, including null or empty, becomes a null count rather
        // than zero.
        result.MaximumNumberOfPasswordResetReminders = Safe(() => int.TryParse(source[UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS], out var v) ? (int?)v : null);
        // The stored string is parsed by UserPasswordPolicyHelper with three true flags, the same
        // three flags FormatUserPasswordPolicy receives on write, and then converted with
        // ToPasswordPolicyExtendedUi.
        result.PasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[UserSettings.TALLEREX_POLICY_PASSWORD_POLICY], true, true, true)));
        // Defaults to true when the key is absent, while the one-org-per-space flag below has no
        // such default and depends only on ToBooleanCc.
        result.ShowAuditLogArchivePage = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE] ?? bool.TrueString));
        result.AllowOnlyOneOrgPerSpace = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.TALLEREX_POLICY_ALLOW_ONLY_ONE_ORG_PER_SPACE]));
        return result;
    }

    /// <summary>
    /// Generated mapping from UserSettings into CheckInPolicyUi. Because nameof yields only a
    /// member name, these entries skip source members that have the listed TalleRexPolicyUi names,
    /// such as the PFX, banner and URL fields.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRexPolicyUi.Banner)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.FileSharingURL)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.SyncCustomerRenamingOverride)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.AddressForSalesinformation)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXCertSHA1)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXEncryptionKey)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXFileContentEncoded)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPFXBinaryData)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPFXPassword)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WHMCSEnterpriseProduct)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXCreatedDate)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.StaticContentLocation)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PolicySafeBrowsingEnabled)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PolicySafeDNS)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.UsePolicySafeBrowsing)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.RootCertificate)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.SyncCustomerRenaming)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPort)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.BaseUrl))]
    private static partial CheckInPolicyUi? ToCheckInPolicyUiCore(UserSettings? source);
    /// <summary>
    /// Generated copy of TalleRexPolicyUi members onto an existing UserSettings, used by
    /// ToUserSettings below; the listed members, including PFX data, passwords and URLs, are not
    /// copied.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRexPolicyUi.Banner)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.FileSharingURL)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.SyncCustomerRenamingOverride)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.AddressForSalesinformation)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXCertSHA1)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXEncryptionKey)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXFileContentEncoded)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPFXBinaryData)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPFXPassword)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WHMCSEnterpriseProduct)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PFXCreatedDate)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.StaticContentLocation)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PolicySafeBrowsingEnabled)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.PolicySafeDNS)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.UsePolicySafeBrowsing)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.RootCertificate)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.SyncCustomerRenaming)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.WebPortalPort)),
        MapperIgnoreSource(nameof(TalleRexPolicyUi.BaseUrl))]
    private static partial void FillUserSettingsTypeCore(TalleRexPolicyUi? source, UserSettings target);
    /// <summary>
    /// Mirror of ToTalleRexPolicyUi: null gives null, Construct writes the hand-parsed keys, and
    /// then the generated Fill adds the remaining members to the same instance.
    /// </summary>
    public static UserSettings? ToUserSettings(TalleRexPolicyUi? source)
    {
        // Builds the keyed entries. The connection string is trimmed when PwnedDbEnabled is set
        // and stored as null otherwise, so switching the feature off clears it; for example, "
        // abc  " is stored as "abc". The reminder count is written only when its flag is on, and a
        // null count becomes an empty string, which reads back as null through int.TryParse. The
        // password policy is converted back and formatted with the same flags used to parse it.
        UserSettings Construct(TalleRexPolicyUi src) => new()
        {
            [UserSettings.TalleRex_POLICY_SESSION_AUTH_LIMIT] = StringHelper.ToStringCc(src.SessionLimit),
            [UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING] = src.PwnedDbEnabled ? (src.PwnedDbConnectionString ?? string.Empty).Trim() : null,
            [UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS_ENABLED] = StringHelper.ToStringCc(src.MaximumNumberOfPasswordResetRemindersEnabled),
            [UserSettings.TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS] = (src.MaximumNumberOfPasswordResetRemindersEnabled ? (src.MaximumNumberOfPasswordResetReminders.ToString()) : null),
            [UserSettings.TALLEREX_POLICY_PASSWORD_POLICY] = UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(src.PasswordPolicy), true, true, true),
            [UserSettings.TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE] = StringHelper.ToStringCc(src.ShowAuditLogArchivePage),
            [UserSettings.TALLEREX_POLICY_ALLOW_ONLY_ONE_ORG_PER_SPACE] = StringHelper.ToStringCc(src.AllowOnlyOneOrgPerSpace)
        };

        // The null check comes after the local function declaration, so Construct only ever
        // receives a non-null source.
        if (source is null) return null;
        var result = Construct(source);
        FillUserSettingsTypeCore(source, result);
        return result;
    }
}
