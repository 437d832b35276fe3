using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Settings;

/// <summary>
/// Marks a property that is a real secret, as opposed to a plain identifier,
/// which stays readable. Each secret belongs to exactly one use-existing
/// flag, and a secret that can be switched off names the flag that controls
/// it.
/// </summary>
public sealed record SecretSetting(
    string SettingsKey,
    PropertyInfo Secret,
    PropertyInfo UseExisting,
    PropertyInfo? Enabled);

/// <summary>
/// Declares which view-model properties hold secrets. Every secret has to be
/// declared here.
/// </summary>
public static class SecretSettingsRegistry
{
    private static readonly Dictionary<Type, List<SecretSetting>> Entries = [];

    private static void Register<TModel>(
        string                        settingsKey,
        Expression<Func<TModel, string>> secret,
        Expression<Func<TModel, bool>>   useExisting,
        Expression<Func<TModel, bool>>?  enabled = null)
    {
        // Each model type gets one list, which keeps its entries in registration order.
        // Registering the same secret twice produces two entries.
        if (!Entries.TryGetValue(typeof(TModel), out var list))
        {
            list                  = [];
            Entries[typeof(TModel)] = list;
        }

        list.Add(new SecretSetting(
                     settingsKey,
                     Property(secret),
                     Property(useExisting),
                     enabled is null ? null : Property(enabled)));
    }

    /// <summary>
    /// Resolves <c>model =&gt; model.Secret</c> to its PropertyInfo. The
    /// expression form rules out a literal name, so a rename cannot quietly
    /// break the map.
    /// </summary>
    private static PropertyInfo Property<TModel, TValue>(Expression<Func<TModel, TValue>> expression)
    {
        // Only a direct property access is accepted. A call, a cast or a nested path throws while
        // the static constructor runs, which makes every use of the registry fail.
        return expression.Body is MemberExpression { Member: PropertyInfo p }
                   ? p
                   : throw new ArgumentException($"'{expression}' must be a simple property access", nameof(expression));
    }

    static SecretSettingsRegistry()
    {
        Register<BotPolicyUi>(UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY, m => m.AzureSearchApiKey, m => m.UseExistingAzureSearchApiKey);
        Register<BotPolicyUi>(UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_API_KEY, m => m.AltAzureSearchApiKey, m => m.UseExistingAltAzureSearchApiKey);
        Register<BotPolicyUi>(UserSettings.BOT_POLICY_GET_HISTORY_API_KEY, m => m.GetHistoryApiKey, m => m.UseExistingGetHistoryApiKey);
        Register<BotPolicyUi>(UserSettings.BOT_POLICY_AZURE_BUS_CONNECTION_STRING, m => m.AzureBusConnectionString, m => m.UseExistingAzureBusConnectionString);

        Register<IpAddressesSyncPolicyUi>(UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_PASSWORD, m => m.IpBanPassword, m => m.UseExistingIpBanPassword);

        Register<TalleRexPolicyUi>(UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING, m => m.PwnedDbConnectionString, m => m.UseExistingPwnedDbConnectionString, m => m.PwnedDbEnabled);
        Register<MailchimpPolicyUi>(UserSettings.MAILCHIMP_POLICY_API_KEY, m => m.ApiKey, m => m.UseExistingApiKey);

        // The SAS client secret is a separate entry from the Maps API key, so each keeps or
        // replaces its stored value independently of the other.
        Register<IpGeolocationPolicyUi>(UserSettings.IP_GEOLOCATION_POLICY_API_KEY, m => m.GeolocationApiKey, m => m.UseExistingGeolocationApiKey);
        Register<IpGeolocationPolicyUi>(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_API_KEY, m => m.AzureMapsApiKey, m => m.UseExistingAzureMapsApiKey);
        Register<IpGeolocationPolicyUi>(UserSettings.IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_SECRET, m => m.AzureMapsSasClientSecret, m => m.UseExistingAzureMapsSasClientSecret);

        Register<JwtAuthPolicyUi>(UserSettings.JWT_AUTH_POLICY_SECRET_KEY, m => m.SecretKey, m => m.UseExistingSecretKey);
        Register<MsAccountLoginSettingsUi>(UserSettings.EXTERNAL_LOGIN_MS_CLIENT_SECRET, m => m.ClientSecret, m => m.UseExistingClientSecret, m => m.Enabled);
        Register<VerifiedIdSettingsUi>(UserSettings.VERIFIED_ID_CLIENT_SECRET, m => m.ClientSecret, m => m.UseExistingClientSecret);

        Register<DomainPolicyUi>(UserSettings.DOMAIN_POLICY_WHOIS_XML_API_KEY, m => m.WhoisApiKey, m => m.UseExistingWhoisApiKey);

        Register<PhotosPolicyUi>(UserSettings.DOCUMENTATION_AZURE_BLOB_CONNECTION, m => m.BlobStorageConnectionString, m => m.UseExistingBlobStorageConnectionString);
        Register<AiReportingPolicyUi>(UserSettings.AI_REPORTING_BLOB_CONNECTION_STRING, m => m.BlobStorageConnectionString, m => m.UseExistingBlobStorageConnectionString);
        Register<PasswordManagerPolicyUi>(UserSettings.AZURE_KEY_VAULT_CLIENT_SECRET, m => m.KeyVaultClientSecret, m => m.UseExistingKeyVaultClientSecret);

        Register<ConnectWisePolicyUi>(UserSettings.CONNECT_WISE_POLICY_PRIVATE_KEY, m => m.PrivateKey, m => m.UseExistingPrivateKey);
        Register<ConnectWisePolicyUi>(UserSettings.CONNECT_WISE_POLICY_DB_CONNECTION_STRING, m => m.DbConnectionString, m => m.UseExistingDbConnectionString);

        Register<SmileBackPolicyUi>(UserSettings.SMILE_BACK_POLICY_CLIENT_SECRET, m => m.ClientSecret, m => m.UseExistingClientSecret);
        Register<SmileBackPolicyUi>(UserSettings.SMILE_BACK_POLICY_PASSWORD, m => m.Password, m => m.UseExistingPassword);

        // This key is a literal rather than a UserSettings constant. It must match the key the
        // settings store uses, or the secret is never found.
        Register<DnsProviderPolicyUi>("ApiToken", m => m.ApiToken, m => m.UseExistingApiToken);

        Register<AzureCspPolicyUi>(UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_SECRET, m => m.PartnerApplicationClientSecret, m => m.UseExistingPartnerAppSecret);
    }

    /// <summary>
    /// Builds a new dictionary on every read, so a caller cannot add to or remove from the
    /// registry. The inner lists are the same ones the registry holds.
    /// </summary>
    public static IReadOnlyDictionary<Type, IReadOnlyList<SecretSetting>> All =>
        Entries.ToDictionary(e => e.Key, e => (IReadOnlyList<SecretSetting>)e.Value);

    /// <summary>
    /// Walks up from the given type and returns the first list found, so a derived type that
    /// registers its own entries does not also get its base type's entries. For a type with no
    /// entries here or in any base, the result is an empty list, never null.
    /// </summary>
    public static IReadOnlyList<SecretSetting> For(Type model)
    {
        // A derived model inherits its parent's secrets.
        for (var t = model; t != null && t != typeof(object); t = t.BaseType)
        {
            if (Entries.TryGetValue(t, out var list))
                return list;
        }

        return Array.Empty<SecretSetting>();
    }

    /// <summary>
    /// Derives each flag from whether the store holds the secret for this user.
    /// </summary>
    public static void SetUseExisting(object model, UserSettings stored, int userId)
    {
        foreach (var e in For(model.GetType()))
            e.UseExisting.SetValue(model, OwnsSecret(stored, userId, e.SettingsKey));
    }

    /// <summary>
    /// The secret is the user's own when its use-existing marker is set, or
    /// when a value is stored for it.
    /// </summary>
    public static bool OwnsSecret(UserSettings? stored, int userId, string settingsKey)
    {
        // The user check keeps one user's settings from counting as another's: if the stored row
        // has a different UserId, the result is false even when a value is stored.
        return stored != null &&
               stored.UserId == userId &&
               ((stored.UseExistingKeys?.Contains(settingsKey, StringComparer.OrdinalIgnoreCase) ?? false) ||
                !string.IsNullOrEmpty(stored[settingsKey]));
    }

    /// <summary>
    /// True when the secret already exists in the given settings, whichever
    /// user they belong to.
    /// </summary>
    public static bool IsStored(UserSettings? stored, string settingsKey)
    {
        // Unlike OwnsSecret, this ignores UserId, so it can report a value that belongs to another
        // user.
        return stored != null &&
               ((stored.UseExistingKeys?.Contains(settingsKey, StringComparer.OrdinalIgnoreCase) ?? false) ||
                !string.IsNullOrEmpty(stored[settingsKey]));
    }

    /// <summary>
    /// A secret nobody declared in this registry would otherwise take the
    /// blank "unchanged" value and be wiped, so every marker that is still
    /// standing and names no declared secret is carried straight across. This
    /// is the safety net for a newly added secret: it survives a save even
    /// before anyone has registered it.
    /// </summary>
    public static void KeepUntouched(Type model, UserSettings target, UserSettings? stored, int userId)
    {
        // Only markers from this user's own stored row are carried over. With no stored row, a
        // different owner or no marker list, nothing is kept.
        if (stored == null || stored.UserId != userId || stored.UseExistingKeys == null)
            return;

        var declared = new HashSet<string>(For(model).Select(e => e.SettingsKey), StringComparer.OrdinalIgnoreCase);

        foreach (var key in stored.UseExistingKeys)
        {
            // A key the user just filled in is left alone, so a new value still replaces the
            // stored one. A key this model declares is left to RestoreStored, which respects the
            // use-existing flag.
            if (!declared.Contains(key) && string.IsNullOrEmpty(target[key]))
                KeepStored(target, key);
        }
    }

    /// <summary>
    /// Turns a blank secret into an explicit instruction to keep the stored
    /// value: an empty value plus its use-existing marker.
    /// </summary>
    public static void KeepStored(UserSettings target, string settingsKey)
    {
        // The secret is written as empty, not as the stored value, so the secret itself is never
        // copied into the outgoing settings. The marker is what tells the store to keep what it
        // has.
        target[settingsKey] = string.Empty;
        // Distinct makes repeat calls harmless, whether for one key or for keys that differ only
        // by case. For example, ["ApiToken"] plus "apitoken" still leaves one entry.
        target.UseExistingKeys = (target.UseExistingKeys ?? [])
            .Append(settingsKey).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
    }

    /// <summary>
    /// For every secret whose "use existing" flag is set (and whose enabling
    /// flag, if any, is on), keeps the stored value when the user owns it.
    /// </summary>
    public static void RestoreStored(object model, UserSettings target, UserSettings? stored, int userId)
    {
        foreach (var e in For(model.GetType()))
        {
            if (!(bool) e.UseExisting.GetValue(model!))
                continue;

            // A secret whose enabling flag is off gets no marker and is left blank, so the stored
            // value is not kept.
            if (e.Enabled != null && !(bool) e.Enabled.GetValue(model!))
                continue;

            // An incoming use-existing flag alone is not enough. The stored row must also belong
            // to this user, otherwise the secret is left blank.
            if (OwnsSecret(stored, userId, e.SettingsKey))
                KeepStored(target, e.SettingsKey);
        }
    }

    /// <summary>
    /// True when any secret is declared for the type or one of its bases.
    /// </summary>
    public static bool HasEntries(Type model) => For(model).Count > 0;
}
