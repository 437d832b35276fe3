/*
 * Links the nested use-existing flags on subscription and domain registrar policy models to stored
 * user setting keys. Each table entry pairs a settings key with a getter and a setter for its
 * flag, and each setter does nothing when the nested settings object is null. SetUseExisting sets
 * every flag from whether the user owns the stored secret. For each flag that is set and owned,
 * RestoreStored asks SecretSettingsRegistry to keep the stored value in the target settings.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Settings
{
    public static class NestedSecretSettings
    {
        /// <summary>
        /// The getters compare with true, so any null object on the path reads as false.
        /// </summary>
        private sealed record NestedSecret<TModel>(
            string SettingsKey,
            Func<TModel, bool> GetUseExisting,
            Action<TModel, bool> SetUseExisting);

        /// <summary>
        /// There are five entries: production and sandbox transaction keys, the tax API token, and
        /// production and test consumer secrets.
        /// </summary>
        private static readonly NestedSecret<SubscriptionsPolicyUi>[] Subscriptions =
        [
            new(UserSettings.ECOMMERCE_POLICY_ApiTransactionKey,
                m => m.AuthorizeSettings?.ProductionSettings?.UseExistingTransactionKey == true,
                (m, v) => { if (m.AuthorizeSettings?.ProductionSettings is { } p) p.UseExistingTransactionKey = v; }),

            new(UserSettings.ECOMMERCE_POLICY_ApiTransactionKey_For_Test,
                m => m.AuthorizeSettings?.SandboxSettings?.UseExistingTransactionKey == true,
                (m, v) => { if (m.AuthorizeSettings?.SandboxSettings is { } p) p.UseExistingTransactionKey = v; }),

            new(UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken,
                m => m.TaxJarSettings?.UseExistingApiToken == true,
                (m, v) => { if (m.TaxJarSettings is { } p) p.UseExistingApiToken = v; }),

            new(UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret,
                m => m.WellsFargoGatewaySettings?.ProdutionSettings?.UseExistingConsumerSecret == true,
                (m, v) => { if (m.WellsFargoGatewaySettings?.ProdutionSettings is { } p) p.UseExistingConsumerSecret = v; }),

            new(UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret_ForTest,
                m => m.WellsFargoGatewaySettings?.TestSettings?.UseExistingConsumerSecret == true,
                (m, v) => { if (m.WellsFargoGatewaySettings?.TestSettings is { } p) p.UseExistingConsumerSecret = v; })
        ];

        /// <summary>
        /// There are four entries, a key and a secret for each of the test and production registrar
        /// settings; the two flags for one environment sit on the same nested object.
        /// </summary>
        private static readonly NestedSecret<DomainRegistrarPolicyUi>[] DomainRegistrar =
        [
            new(UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST,
                m => m.GoDaddyTestSettings?.UseExistingApiKey == true,
                (m, v) => { if (m.GoDaddyTestSettings is { } p) p.UseExistingApiKey = v; }),

            new(UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_TEST,
                m => m.GoDaddyTestSettings?.UseExistingApiSecret == true,
                (m, v) => { if (m.GoDaddyTestSettings is { } p) p.UseExistingApiSecret = v; }),

            new(UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD,
                m => m.GoDaddyProductionSettings?.UseExistingApiKey == true,
                (m, v) => { if (m.GoDaddyProductionSettings is { } p) p.UseExistingApiKey = v; }),

            new(UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD,
                m => m.GoDaddyProductionSettings?.UseExistingApiSecret == true,
                (m, v) => { if (m.GoDaddyProductionSettings is { } p) p.UseExistingApiSecret = v; })
        ];

        /// <summary>
        /// The public overloads only pick the table that matches the model type and pass the call
        /// to the generic helpers.
        /// </summary>
        public static void SetUseExisting(SubscriptionsPolicyUi model, UserSettings stored, int userId)
            => SetUseExisting(model, Subscriptions, stored, userId);

        public static void RestoreStored(SubscriptionsPolicyUi model, UserSettings target, UserSettings stored, int userId)
            => RestoreStored(model, Subscriptions, target, stored, userId);

        public static void SetUseExisting(DomainRegistrarPolicyUi model, UserSettings stored, int userId)
            => SetUseExisting(model, DomainRegistrar, stored, userId);

        public static void RestoreStored(DomainRegistrarPolicyUi model, UserSettings target, UserSettings stored, int userId)
            => RestoreStored(model, DomainRegistrar, target, stored, userId);

        public static bool OwnsSecret(UserSettings stored, int userId, string settingsKey)
            => SecretSettingsRegistry.OwnsSecret(stored, userId, settingsKey);

        /// <summary>
        /// Each flag is overwritten with the ownership result, so a secret the user does not own
        /// clears its flag.
        /// </summary>
        private static void SetUseExisting<TModel>(TModel model, NestedSecret<TModel>[] secrets, UserSettings stored, int userId)
        {
            foreach (var entry in secrets)
                entry.SetUseExisting(model, OwnsSecret(stored, userId, entry.SettingsKey));
        }

        private static void RestoreStored<TModel>(TModel model, NestedSecret<TModel>[] secrets,
            UserSettings target, UserSettings stored, int userId)
        {
            // The posted flag and ownership must both hold. A flag set for a secret the user does
            // not own, or an unset flag, leaves that key in target as it is.
            foreach (var entry in secrets)
                if (entry.GetUseExisting(model) && OwnsSecret(stored, userId, entry.SettingsKey))
                    SecretSettingsRegistry.KeepStored(target, entry.SettingsKey);
        }
    }
}
