/*
 * Converts between the UserSettings key/value store and the UI policy objects for the account
 * summary letter, username policies, IP restriction, database, notes, assets, password manager,
 * photos and Azure offers. Most conversions pair a Mapperly-generated partial "Core" method with a
 * hand-written public wrapper. The generator copies members whose names match, and the
 * MapperIgnoreTarget and MapperIgnoreSource attributes exclude the members that need parsing or
 * formatting, which the wrapper then sets itself. Read wrappers check for null, call the Core
 * method and then parse specific keys through Safe. Write wrappers build a UserSettings with
 * indexer-set string values, then let the generated Fill method add the rest.
 */
using System;
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;
#nullable enable

#nullable disable
public static partial class WebMapper
{
    #region TalleRex

    #region Account Summary Letter

    /// <summary>
    /// EnableLetter is excluded here because its string setting needs parsing, which
    /// ToAccountSummaryLetter does after the generated copy.
    /// </summary>
    [MapperIgnoreTarget(nameof(AccountSummaryLetter.EnableLetter))]
    private static partial AccountSummaryLetter ToAccountSummaryLetterCore(UserSettings source);

    /// <summary>
    /// Returns null for a null source. Otherwise the generated copy runs first and EnableLetter is
    /// parsed from the mail-template-enabled key afterwards, so the generated code cannot leave
    /// that flag unset.
    /// </summary>
    public static AccountSummaryLetter ToAccountSummaryLetter(this UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        AccountSummaryLetter letter = ToAccountSummaryLetterCore(source);
        // ParseBool is used here, while the other flags in this file go through Convert.ToBoolean.
        letter.EnableLetter = Safe(() => ParseBool(source[UserSettings.MAIL_TEMPLATE_ENABLED]));

        return letter;
    }

    /// <summary>
    /// Hand-written rather than generated. The three string members pass through StringAsIs and the
    /// enabled flag and length bounds are copied directly. A null policy yields null, which lets a
    /// missing or unparsed setting flow through as null.
    /// </summary>
    public static UsernamePolicyUi ToUsernamePolicyUi(UsernamePolicy source)
    {
        if (source is null)
        {
            return null;
        }

        UsernamePolicyUi policy = new()
        {
            Enabled = source.Enabled,
            AllowedSymbols = StringAsIs(source.AllowedSymbols),
            MinLength = source.MinLength,
            MaxLength = source.MaxLength,
            Prefix = StringAsIs(source.Prefix),
            Suffix = StringAsIs(source.Suffix)
        };

        return policy;
    }

    /// <summary>
    /// Reverse of ToUsernamePolicyUi. Every member is copied as is, with no StringAsIs step, and a
    /// null UI object yields null.
    /// </summary>
    public static UsernamePolicy ToUsernamePolicy(UsernamePolicyUi source)
    {
        if (source is null)
        {
            return null;
        }

        UsernamePolicy policy = new()
        {
            Enabled = source.Enabled,
            AllowedSymbols = source.AllowedSymbols,
            MinLength = source.MinLength,
            MaxLength = source.MaxLength,
            Prefix = source.Prefix,
            Suffix = source.Suffix
        };

        return policy;
    }

    /// <summary>
    /// Member No is excluded from the generated read so it keeps its default.
    /// </summary>
    [MapperIgnoreTarget(nameof(IpRestrictUi.No))]
    public static partial IpRestrictUi ToIpRestrictUi(this UserSettings source);

    /// <summary>
    /// Member No is likewise kept out of the generated write, so it never reaches the settings
    /// store.
    /// </summary>
    [MapperIgnoreSource(nameof(IpRestrictUi.No))]
    public static partial UserSettings ToUserSettings(this IpRestrictUi source);

    #endregion

    #region Database

    /// <summary>
    /// These five members are stored as encoded strings under fixed keys, so the generator must not
    /// map them by name. ToDatabasePolicyUi parses them after calling this method.
    /// </summary>
    [MapperIgnoreTarget(nameof(DatabasePolicyUi.SaveBackupToDisk))]
    [MapperIgnoreTarget(nameof(DatabasePolicyUi.AllowWebsiteAppPoolUsersAsDatabaseUsers))]
    [MapperIgnoreTarget(nameof(DatabasePolicyUi.UserNamePolicy))]
    [MapperIgnoreTarget(nameof(DatabasePolicyUi.DatabaseNamePolicy))]
    [MapperIgnoreTarget(nameof(DatabasePolicyUi.UserPasswordPolicy))]
    private static partial DatabasePolicyUi ToDatabasePolicyUiCore(UserSettings source);

    /// <summary>
    /// Returns null for a null source. The remaining members come from the generated copy, and then
    /// each excluded member is read from its own key through Safe.
    /// </summary>
    public static DatabasePolicyUi ToDatabasePolicyUi(UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        DatabasePolicyUi policy = ToDatabasePolicyUiCore(source);

        // Convert.ToBoolean(string) accepts "True" or "False" in any case and returns false for a
        // null string, so a missing key reads as false. Other text throws FormatException.
        policy.SaveBackupToDisk = Safe(() => Convert.ToBoolean(source[UserSettings.DB_POLICY_SAVE_BACKUP_TO_DISK]));
        policy.AllowWebsiteAppPoolUsersAsDatabaseUsers = Safe(() => Convert.ToBoolean(source[UserSettings.DB_POLICY_ALLOW_WEBSITE_APP_POOL_USERS_AS_DATABASE_USERS]));
        // The username-policy key holds a serialized policy. UsernamePolicyHelper parses it, and
        // ToUsernamePolicyUi turns the result into the UI shape. Database names use the same
        // format under their own key.
        policy.UserNamePolicy = Safe(() => ToUsernamePolicyUi(UsernamePolicyHelper.ParseUsernamePolicy(source[UserSettings.DB_POLICY_USER_NAME_POLICY])));
        policy.DatabaseNamePolicy = Safe(() => ToUsernamePolicyUi(UsernamePolicyHelper.ParseUsernamePolicy(source[UserSettings.DB_POLICY_DATABASE_NAME_POLICY])));
        // The password policy is parsed with the flag triple false, false, true. The matching
        // write in ToUserSettings formats it with false, false, false.
        policy.UserPasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[UserSettings.DB_POLICY_USER_PASSWORD_POLICY], false, false, true)));

        return policy;
    }

    /// <summary>
    /// These five members are written by Construct under their own keys, so this list stops the
    /// generated fill from handling them by name.
    /// </summary>
    [MapperIgnoreSource(nameof(DatabasePolicyUi.SaveBackupToDisk))]
    [MapperIgnoreSource(nameof(DatabasePolicyUi.AllowWebsiteAppPoolUsersAsDatabaseUsers))]
    [MapperIgnoreSource(nameof(DatabasePolicyUi.UserNamePolicy))]
    [MapperIgnoreSource(nameof(DatabasePolicyUi.DatabaseNamePolicy))]
    [MapperIgnoreSource(nameof(DatabasePolicyUi.UserPasswordPolicy))]
    private static partial void FillUserSettingsTypeCore(DatabasePolicyUi source, UserSettings target);

    /// <summary>
    /// Construct is declared before the null check but only called after it, so a null source
    /// returns null without touching any member.
    /// </summary>
    public static UserSettings ToUserSettings(DatabasePolicyUi source)
    {
        // Booleans are stored as bool.ToString() output ("True"/"False"), which Convert.ToBoolean
        // reads back unchanged. The two name policies are converted to UsernamePolicy and
        // serialized with UsernamePolicyHelper.
        UserSettings Construct(DatabasePolicyUi src) => new UserSettings
        {
            [UserSettings.DB_POLICY_SAVE_BACKUP_TO_DISK] = src.SaveBackupToDisk.ToString(),
            [UserSettings.DB_POLICY_ALLOW_WEBSITE_APP_POOL_USERS_AS_DATABASE_USERS] = src.AllowWebsiteAppPoolUsersAsDatabaseUsers.ToString(),
            [UserSettings.DB_POLICY_USER_NAME_POLICY] = UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(src.UserNamePolicy)),
            [UserSettings.DB_POLICY_DATABASE_NAME_POLICY] = UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(src.DatabaseNamePolicy)),
            [UserSettings.DB_POLICY_USER_PASSWORD_POLICY] = UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(src.UserPasswordPolicy), false, false, false)
        };

        if (source is null)
        {
            return null;
        }

        // Construct runs first so the explicitly keyed values exist, and then the generated fill
        // adds whatever members it maps from the UI object into the same instance.
        UserSettings output = Construct(source);
        FillUserSettingsTypeCore(source, output);
        return output;
    }

    #endregion

    #region Documentation

    #region Notes

    /// <summary>
    /// DataCrossTenant, Authorization and NotesEnabled are excluded from the generated copy. Only
    /// NotesEnabled is assigned afterwards, in ToNotesPolicyUi.
    /// </summary>
    [MapperIgnoreTarget(nameof(NotesPolicyUi.DataCrossTenant))]
    [MapperIgnoreTarget(nameof(NotesPolicyUi.Authorization))]
    [MapperIgnoreTarget(nameof(NotesPolicyUi.NotesEnabled))]
    private static partial NotesPolicyUi ToNotesPolicyUiCore(UserSettings source);

    public static NotesPolicyUi ToNotesPolicyUi(UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        NotesPolicyUi policy = ToNotesPolicyUiCore(source);

        // The invariant culture is passed explicitly. A missing key reads as false, so notes stay
        // disabled until the setting is written.
        policy.NotesEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ENABLE_NOTES], CultureInfo.InvariantCulture));

        return policy;
    }

    /// <summary>
    /// Keeps the same three members out of the generated fill. NotesEnabled is written by
    /// Construct.
    /// </summary>
    [MapperIgnoreSource(nameof(NotesPolicyUi.DataCrossTenant))]
    [MapperIgnoreSource(nameof(NotesPolicyUi.Authorization))]
    [MapperIgnoreSource(nameof(NotesPolicyUi.NotesEnabled))]
    private static partial void FillUserSettingsTypeCore(NotesPolicyUi source, UserSettings target);

    /// <summary>
    /// Writes NotesEnabled as an invariant-culture "True"/"False" string, then adds the generated
    /// members. A null source returns null.
    /// </summary>
    public static UserSettings ToUserSettings(NotesPolicyUi source)
    {
        UserSettings Construct(NotesPolicyUi src) => new UserSettings
        {
            [UserSettings.DOCUMENTATION_ENABLE_NOTES] = src.NotesEnabled.ToString(CultureInfo.InvariantCulture)
        };

        if (source is null)
        {
            return null;
        }

        UserSettings output = Construct(source);
        FillUserSettingsTypeCore(source, output);
        return output;
    }
    #endregion

    #region Assets

    /// <summary>
    /// Same exclusion pattern as notes. Only AssetsEnabled is restored by hand.
    /// </summary>
    [MapperIgnoreTarget(nameof(AssetsPolicyUi.DataCrossTenant))]
    [MapperIgnoreTarget(nameof(AssetsPolicyUi.Authorization))]
    [MapperIgnoreTarget(nameof(AssetsPolicyUi.AssetsEnabled))]
    private static partial AssetsPolicyUi ToAssetsPolicyUiCore(UserSettings source);

    public static AssetsPolicyUi ToAssetsPolicyUi(UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        AssetsPolicyUi policy = ToAssetsPolicyUiCore(source);

        // Unlike notes, a missing key falls back to bool.TrueString, so assets are enabled by
        // default. For example, no ENABLE_ASSETS entry gives Convert.ToBoolean("True"), which is
        // true.
        policy.AssetsEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.ENABLE_ASSETS] ?? bool.TrueString, CultureInfo.InvariantCulture));

        return policy;
    }

    /// <summary>
    /// Keeps the three members out of the generated fill, matching the read side.
    /// </summary>
    [MapperIgnoreSource(nameof(AssetsPolicyUi.DataCrossTenant))]
    [MapperIgnoreSource(nameof(AssetsPolicyUi.Authorization))]
    [MapperIgnoreSource(nameof(AssetsPolicyUi.AssetsEnabled))]
    private static partial void FillUserSettingsTypeCore(AssetsPolicyUi source, UserSettings target);

    /// <summary>
    /// Stores AssetsEnabled explicitly, so an explicit False overrides the missing-key default of
    /// true on the next read.
    /// </summary>
    public static UserSettings ToUserSettings(AssetsPolicyUi source)
    {
        UserSettings Construct(AssetsPolicyUi src) => new UserSettings
        {
            [UserSettings.ENABLE_ASSETS] = src.AssetsEnabled.ToString(CultureInfo.InvariantCulture)
        };

        if (source is null)
        {
            return null;
        }

        UserSettings output = Construct(source);
        FillUserSettingsTypeCore(source, output);
        return output;
    }

    #endregion

    #region Password Manager/Certificates/KeyVault

    /// <summary>
    /// Twelve members are set by hand after the generated copy: four flags, four Key Vault strings
    /// and two integers.
    /// </summary>
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.DataCrossTenant))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.Authorization))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.PasswordManagerEnabled))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.CertificateManagerEnabled))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.RequireAuthorizationForSendingPasswords))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.RequireAuthorizationForNewTenantAdminPasswords))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.KeyVaultClientId))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.KeyVaultClientSecret))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.KeyVaulBaseUrl))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.KeyVaultTenantId))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.PasswordsListViewLinkExpiresInHours))]
    [MapperIgnoreTarget(nameof(PasswordManagerPolicyUi.GeneratePasswordDefaultLength))]
    private static partial PasswordManagerPolicyUi ToPasswordManagerPolicyUiCore(UserSettings source);

    /// <summary>
    /// Returns null for a null source. Each hand-set member is read from its own key through Safe,
    /// and the defaults differ per member as noted below.
    /// </summary>
    public static PasswordManagerPolicyUi ToPasswordManagerPolicyUi(UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        PasswordManagerPolicyUi result = ToPasswordManagerPolicyUiCore(source);

        // The password-manager flag is read from the Azure Key Vault enabled key, and a missing
        // key reads as false.
        result.PasswordManagerEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.AZURE_KEY_VAULT_ENABLED], CultureInfo.InvariantCulture));
        result.CertificateManagerEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ENABLE_CERTIFICATES], CultureInfo.InvariantCulture));
        result.RequireAuthorizationForSendingPasswords = Safe(() => Convert.ToBoolean(source[UserSettings.PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_SENDING_PASSWORDS], CultureInfo.InvariantCulture));
        // This flag alone falls back to "true" when the key is missing, so authorization for new
        // tenant admin passwords is required by default.
        result.RequireAuthorizationForNewTenantAdminPasswords = Safe(() => Convert.ToBoolean(source[UserSettings.PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_NEW_TENANT_ADMIN_PASSWORDS] ?? "true", CultureInfo.InvariantCulture));
        // The four Key Vault values are copied as raw strings, so a missing key gives whatever the
        // indexer returns for it.
        result.KeyVaultClientId = Safe(() => source[UserSettings.AZURE_KEY_VAULT_CLIENT_ID]);
        result.KeyVaultClientSecret = Safe(() => source[UserSettings.AZURE_KEY_VAULT_CLIENT_SECRET]);
        result.KeyVaulBaseUrl = Safe(() => source[UserSettings.AZURE_KEY_VAULT_BASE_URL]);
        result.KeyVaultTenantId = Safe(() => source[UserSettings.AZURE_KEY_VAULT_TENANT_ID]);
        // A missing or non-numeric value uses the UserSettings default constant. For example, "48"
        // gives 48, while "abc" or no entry gives
        // AzureKeyVaultPolicy_ExpirationOfPasswordsListViewLinkInHours. The generated-length
        // setting below follows the same pattern.
        result.PasswordsListViewLinkExpiresInHours = Safe(() => int.TryParse(source[UserSettings.AZURE_KEY_VAULT_EXPIRATION_OF_PASSWORDS_LIST_VIEW_LINK_IN_HOURS], CultureInfo.InvariantCulture, out int v) ? v : UserSettings.AzureKeyVaultPolicy_ExpirationOfPasswordsListViewLinkInHours);
        result.GeneratePasswordDefaultLength = Safe(() => int.TryParse(source[UserSettings.PASSWORD_MANAGER_GENERATE_PASSWORD_DEFAULT_LENGTH], CultureInfo.InvariantCulture, out int l) ? l : UserSettings.PasswordManagerPolicy_GeneratePasswordDefaultLength);

        return result;
    }

    /// <summary>
    /// Only the four flags and the client secret are excluded from the generated fill. The other
    /// Key Vault strings and both integers are also written explicitly by Construct.
    /// </summary>
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.DataCrossTenant))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.Authorization))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.PasswordManagerEnabled))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.CertificateManagerEnabled))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.RequireAuthorizationForSendingPasswords))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.RequireAuthorizationForNewTenantAdminPasswords))]
    [MapperIgnoreSource(nameof(PasswordManagerPolicyUi.KeyVaultClientSecret))]
    private static partial void FillUserSettingsTypeCore(PasswordManagerPolicyUi source, UserSettings target);

    /// <summary>
    /// Returns null for a null source. Otherwise all twelve hand-set values are written under their
    /// keys before the generated fill runs.
    /// </summary>
    public static UserSettings ToUserSettings(PasswordManagerPolicyUi source)
    {
        // The client secret is the only value normalized on write. Null becomes an empty string
        // and surrounding whitespace is trimmed, so " abc " is stored as "abc". Integers use the
        // invariant culture so the reads above can parse them back.
        UserSettings Construct(PasswordManagerPolicyUi src) => new UserSettings
        {
            [UserSettings.AZURE_KEY_VAULT_ENABLED] = src.PasswordManagerEnabled.ToString(CultureInfo.InvariantCulture),
            [UserSettings.DOCUMENTATION_ENABLE_CERTIFICATES] = src.CertificateManagerEnabled.ToString(CultureInfo.InvariantCulture),
            [UserSettings.PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_SENDING_PASSWORDS] = src.RequireAuthorizationForSendingPasswords.ToString(CultureInfo.InvariantCulture),
            [UserSettings.PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_NEW_TENANT_ADMIN_PASSWORDS] = src.RequireAuthorizationForNewTenantAdminPasswords.ToString(CultureInfo.InvariantCulture),
            [UserSettings.AZURE_KEY_VAULT_CLIENT_ID] = src.KeyVaultClientId,
            [UserSettings.AZURE_KEY_VAULT_CLIENT_SECRET] = (src.KeyVaultClientSecret ?? string.Empty).Trim(),
            [UserSettings.AZURE_KEY_VAULT_BASE_URL] = src.KeyVaulBaseUrl,
            [UserSettings.AZURE_KEY_VAULT_TENANT_ID] = src.KeyVaultTenantId,
            [UserSettings.AZURE_KEY_VAULT_EXPIRATION_OF_PASSWORDS_LIST_VIEW_LINK_IN_HOURS] = src.PasswordsListViewLinkExpiresInHours.ToString(CultureInfo.InvariantCulture),
            [UserSettings.PASSWORD_MANAGER_GENERATE_PASSWORD_DEFAULT_LENGTH] = src.GeneratePasswordDefaultLength.ToString(CultureInfo.InvariantCulture)
        };

        if (source is null)
        {
            return null;
        }

        UserSettings output = Construct(source);
        FillUserSettingsTypeCore(source, output);
        return output;
    }

    #endregion

    #region Photos

    /// <summary>
    /// PhotosEnabled, the blob connection string and AvailableHours are set by hand in
    /// ToPhotosPolicyUi. DataCrossTenant and Authorization are only excluded.
    /// </summary>
    [MapperIgnoreTarget(nameof(PhotosPolicyUi.DataCrossTenant))]
    [MapperIgnoreTarget(nameof(PhotosPolicyUi.Authorization))]
    [MapperIgnoreTarget(nameof(PhotosPolicyUi.PhotosEnabled))]
    [MapperIgnoreTarget(nameof(PhotosPolicyUi.BlobStorageConnectionString))]
    [MapperIgnoreTarget(nameof(PhotosPolicyUi.AvailableHours))]
    private static partial PhotosPolicyUi ToPhotosPolicyUiCore(UserSettings source);

    /// <summary>
    /// Returns null for a null source. The flag reads as false when missing, and the connection
    /// string is copied raw.
    /// </summary>
    public static PhotosPolicyUi ToPhotosPolicyUi(UserSettings source)
    {
        if (source is null)
        {
            return null;
        }

        PhotosPolicyUi result = ToPhotosPolicyUiCore(source);

        result.PhotosEnabled = Safe(() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ENABLE_PHOTOS], CultureInfo.InvariantCulture));
        result.BlobStorageConnectionString = Safe(() => source[UserSettings.DOCUMENTATION_AZURE_BLOB_CONNECTION]);
        // Enum.TryParse matches member names and also accepts numeric text, so a null or
        // unrecognized value falls back to Hours72.
        result.AvailableHours = Safe(() => Enum.TryParse(source[UserSettings.DOCUMENTATION_PHOTOS_AVAILABLE_HOURS], out DocAccessPeriod hours) ? hours : DocAccessPeriod.Hours72);

        return result;
    }

    /// <summary>
    /// Generated fill for photos that excludes the same five members as the read side.
    /// </summary>
    [MapperIgnoreSource(nameof(PhotosPolicyUi.DataCrossTenant))]
    [MapperIgnoreSource(nameof(PhotosPolicyUi.Authorization))]
    [MapperIgnoreSource(nameof(PhotosPolicyUi.PhotosEnabled))]
    [MapperIgnoreSource(nameof(PhotosPolicyUi.BlobStorageConnectionString))]
    [MapperIgnoreSource(nameof(PhotosPolicyUi.AvailableHours))]
    private static partial void FillUserSettingsTypeCore(PhotosPolicyUi source, UserSettings target);

    #endregion

    #region Azure
    /// <summary>
    /// Returns null for a null source. Otherwise it runs the generated ToAzureOfferCore copy and
    /// replaces OfferId with a trimmed copy of the source value.
    /// </summary>
    public static AzureOffer ToAzureOffer(AzureCspOfferUi source)
    {
        if (source is null)
        {
            return null;
        }

        AzureOffer dto = ToAzureOfferCore(source);
        // Trimming here means an offer id entered with stray spaces, such as " abc ", is stored as
        // "abc".
        dto.OfferId = Safe(() => source.OfferId.Trim());

        return dto;
    }

    #endregion

    #endregion
    #endregion
}
