/*
 * Converts between stored UserSettings records and the web DTOs for the Azure CSP policy and the
 * agreement policy, and declares the Azure offer mappings. On the read side, a generated Mapperly
 * core method creates the target. Each policy-specific property is then read by building a fresh
 * AzurePolicy or AgreementPolicy over the settings, with every read passed through Safe. On the
 * write side, a local Construct function writes the policy keys into a new UserSettings. Then the
 * generated FillUserSettingsTypeCore runs on that same instance, so the hand-written keys always
 * come first.
 */
using Riok.Mapperly.Abstractions;
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Returns null for null input. Each property after the generated core mapping is read
        /// through a lambda that constructs its own AzurePolicy from the source, so no parsed state
        /// is shared between the individual reads.
        /// </summary>
        public static AzureCspPolicyFullModel ToAzureCspPolicyFullModel(UserSettings source)
        {
            if (source == null) return null;
            var target = ToAzureCspPolicyFullModelCore(source);
            target.AipAccountName = Safe(() => new AzurePolicy(source).AipAccountName);
            target.AipAppClientId = Safe(() => new AzurePolicy(source).AipClientId);
            target.AipAppDisplayName = Safe(() => new AzurePolicy(source).AipAppDisplayName);
            target.AipEnabled = Safe(() => new AzurePolicy(source).AipEnabled);
            target.AipTenantId = Safe(() => new AzurePolicy(source).AipTenantId);
            target.AipLabelId = Safe(() => new AzurePolicy(source).AipLabelId);
            target.AzureBillingPeriodStartDay = Safe(() => new AzurePolicy(source).AzureBillingPeriodStartDay);
            target.DefaultBudget = Safe(() => new AzurePolicy(source).DefaultBudget);
            target.SystemWideLimitPolicy = Safe(() => new AzurePolicy(source).SystemwideLimitPolicy);
            target.WarningPercentage = Safe(() => new AzurePolicy(source).WarningPercentage);
            target.CollectAdditionalSubscriptions = Safe(() => new AzurePolicy(source).CollectAdditionalSubscriptions);

            // GetPartnerType is passed as a method group and only runs inside Safe. The
            // userSettings field must therefore be assigned before that call.
            var partnerTypeMapper = new CloudPartnerTypeMapper();
            partnerTypeMapper.userSettings = source;
            target.PartnerType = Safe<TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.CloudSolutionPartnerType>(partnerTypeMapper.GetPartnerType);

            // The subscription type does not depend on the settings: this method always reports
            // CspSubscription.
            target.SubscriptionType = Safe(() => SubscriptionType.CspSubscription);
            target.BillingPeriodEndOffset = Safe(() => new AzurePolicy(source).BillingPeriodEndOffset);
            target.PartnerApplicationClientId = Safe(() => new AzurePolicy(source).PartnerApplicationClientId);
            target.PartnerApplicationName = Safe(() => new AzurePolicy(source).PartnerApplicationName);
            target.PartnerId = Safe(() => new AzurePolicy(source).PartnerId);
            target.DaysBeforeTenantCredentialsExpire = Safe(() => new AzurePolicy(source).DaysBeforeTenantCredentialsExpire);
            target.PartnerInvitationLink = Safe(() => new AzurePolicy(source).PartnerInvitationLink);
            target.SyncAdministrativeUnits = Safe(() => new AzurePolicy(source).SyncAdministrativeUnits);
            target.MsolDefaultDomain = Safe(() => new AzurePolicy(source).MsolDefaultDomain);
            target.PartnerNativeClientId = Safe(() => new AzurePolicy(source).PartnerNativeClientId);
            target.PartnerUserName = Safe(() => new AzurePolicy(source).PartnerUserName);
            target.AzureCurrency = Safe(() => new AzurePolicy(source).AzureCurrency);
            target.AzureRegion = Safe(() => new AzurePolicy(source).AzureRegion);
            target.ApiAuthRefreshToken = Safe(() => new AzurePolicy(source).ApiAuthRefreshToken);
            target.PartnerApplicationClientSecret = Safe(() => new AzurePolicy(source).PartnerApplicationClientSecret);
            target.AzureBudgetExceedAlert = Safe(() => new AzurePolicy(source).AzureBudgetExceedAlert);
            target.AzureBudgetWarningAlert = Safe(() => new AzurePolicy(source).AzureBudgetWarningAlert);
            target.AzureDeviceLogAnalyticsEnabled = Safe(() => new AzurePolicy(source).AzureDeviceLogAnalyticsEnabled);
            target.AzureSyncSentinelWatchLists = Safe(() => new AzurePolicy(source).AzureSyncSentinelWatchLists);
            target.AzureSyncSentinelWatchListsTenantsSelectedValue = Safe(() => new AzurePolicy(source).AzureSyncSentinelWatchListsTenantsSelectedValue);
            target.AzureSyncSentinelWatchListsWorkspaceId = Safe(() => new AzurePolicy(source).AzureSyncSentinelWatchListsWorkspaceId);
            target.DefaultMsolServiceId = Safe(() => new AzurePolicy(source).DefaultMsolServiceId);
            return target;
        }

        /// <summary>
        /// Starts from a full copy of the model, then overwrites the client secret with an empty
        /// string. The UI model produced here therefore never carries the stored secret.
        /// </summary>
        public static AzureCspPolicyUi ToAzureCspPolicyUi(AzureCspPolicyFullModel source)
        {
            if (source == null) return null;
            var target = WebCopyMapper.CopyAsAzureCspPolicyUi(source);
            target.PartnerApplicationClientSecret = Safe(() => string.Empty);
            return target;
        }

        /// <summary>
        /// The body is generated by Mapperly from the partial declaration, mapping the UI model
        /// back to the full model.
        /// </summary>
        public static partial AzureCspPolicyFullModel ToAzureCspPolicyFullModel(AzureCspPolicyUi source);

        private static partial void FillUserSettingsTypeCore(AzureCspPolicyFullModel source, UserSettings target);

        /// <summary>
        /// Returns null for null input, otherwise a new UserSettings built in two steps, with the
        /// hand-written keys written before the generated fill.
        /// </summary>
        public static UserSettings ToUserSettings(AzureCspPolicyFullModel source)
        {
            UserSettings Construct(AzureCspPolicyFullModel policy)
            {
                var userSettings = new UserSettings();
                // Packs the billing settings into one positional, semicolon-separated string of 14
                // fields: start day, default budget, literal 1, system-wide limit, warning
                // percentage, "_", exceed alert, warning alert, partner type as its integer value,
                // collect-additional flag, literal 1, "_", end offset, sync-administrative-units
                // flag. Only the two flags are formatted with the invariant culture.
                // PartnerType.Value throws InvalidOperationException when PartnerType is null, so
                // a partner type is required here. For example, start day 5 and budget 200 make
                // the string begin "5;200;1;".
                userSettings[UserSettings.AZURE_BILLING_POLICY] =
                    $"{policy.AzureBillingPeriodStartDay};{policy.DefaultBudget};" +
                    $"1;{policy.SystemWideLimitPolicy};{policy.WarningPercentage};" +
                    $"_;{policy.AzureBudgetExceedAlert};{policy.AzureBudgetWarningAlert};{(int)policy.PartnerType.Value};{policy.CollectAdditionalSubscriptions.ToString(CultureInfo.InvariantCulture)};{1};" +
                    $"_;{policy.BillingPeriodEndOffset};{policy.SyncAdministrativeUnits.ToString(CultureInfo.InvariantCulture)}";
                // The remaining keys each hold a single value rather than a packed string.
                userSettings[UserSettings.AZURE_PARTNER_INVITATION_LINK] = policy.PartnerInvitationLink;

                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_ID] = policy.PartnerId;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_ID] = policy.PartnerApplicationClientId;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_NAME] = policy.PartnerApplicationName;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_DAYS_BEFORE_CREDENTIALS_EXPIRE] = policy.DaysBeforeTenantCredentialsExpire.ToString(CultureInfo.InvariantCulture);
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_ID] = policy.PartnerApplicationClientId;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_SECRET] = policy.PartnerApplicationClientSecret;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_NAME] = policy.PartnerApplicationName;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN] = policy.ApiAuthRefreshToken;
                userSettings[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_ID] = policy.PartnerId;
                // These keys are plain string literals rather than UserSettings constants, so
                // their spelling must match wherever they are read.
                userSettings["MsolDefaultDomain"] = policy.MsolDefaultDomain;
                userSettings["MsolPartnerUserName"] = policy.PartnerUserName;
                userSettings["MsolAzureCurrency"] = policy.AzureCurrency;
                userSettings["MsolAzureRegion"] = policy.AzureRegion;
                userSettings["MsolAipLabelId"] = policy.AipLabelId;

                // AIP settings are stored under their own keys, with the enabled flag formatted in
                // the invariant culture.
                userSettings[UserSettings.AIP_TENANT_ID] = policy.AipTenantId;
                userSettings[UserSettings.AIP_APP_CLIENT_ID] = policy.AipAppClientId;
                userSettings[UserSettings.AIP_ACCOUNT_NAME] = policy.AipAccountName;
                userSettings[UserSettings.AIP_APP_DISPLAY_NAME] = policy.AipAppDisplayName;
                userSettings[UserSettings.AIP_ENABLED] = policy.AipEnabled.ToString(CultureInfo.InvariantCulture);

                userSettings[UserSettings.AZURE_DEVICE_LOG_ANALYTICS_ENABLED] = policy.AzureDeviceLogAnalyticsEnabled.ToString(CultureInfo.InvariantCulture);

                // The watchlist flag is formatted in the invariant culture, while the tenant and
                // workspace values are stored as given.
                userSettings[UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS] = policy.AzureSyncSentinelWatchLists.ToString(CultureInfo.InvariantCulture);
                userSettings[UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_TENANT_ID] = policy.AzureSyncSentinelWatchListsTenantsSelectedValue;
                userSettings[UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_WORKSPACE_ID] = policy.AzureSyncSentinelWatchListsWorkspaceId;

                userSettings["DefaultMsolServiceId"] = policy.DefaultMsolServiceId.ToString(CultureInfo.InvariantCulture);
                return userSettings;
            }
            // The null check comes after the local function's declaration but before any call, so
            // Construct never sees a null policy.
            if (source == null) return null;
            var userSettings = Construct(source);
            // The generated fill writes the remaining mapped members into the same instance
            // Construct returned.
            FillUserSettingsTypeCore(source, userSettings);
            return userSettings;
        }

        /// <summary>
        /// These eight members are left out of the generated mapping because ToAgreementPolicyUi
        /// fills each of them by hand from an AgreementPolicy.
        /// </summary>
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.LimitOfShow))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.LimitOfShowTime))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.MinimumSignaturesDate))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.AgreementMessage))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.ThankYouMessage))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.SendAcceptanceToAdmin))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.UserAgreementFileName))]
        [MapperIgnoreTarget(nameof(AgreementPolicyUi.UserAgreementData))]
        private static partial AgreementPolicyUi ToAgreementPolicyUiCore(UserSettings source);

        /// <summary>
        /// Returns null for null input. It follows the same pattern as the Azure read: a generated
        /// core mapping, then one fresh AgreementPolicy per hand-filled property, each read through
        /// Safe.
        /// </summary>
        public static AgreementPolicyUi ToAgreementPolicyUi(UserSettings source)
        {
            if (source == null) return null;
            var target = ToAgreementPolicyUiCore(source);
            target.LimitOfShow = Safe(() => new AgreementPolicy(source).LimitOfShow);
            target.LimitOfShowTime = Safe(() => new AgreementPolicy(source).LimitOfShowTime);
            target.MinimumSignaturesDate = Safe(() => new AgreementPolicy(source).MinimumSignaturesDate);
            target.AgreementMessage = Safe(() => new AgreementPolicy(source).AgreementMessage);
            target.ThankYouMessage = Safe(() => new AgreementPolicy(source).ThankYouMessage);
            target.SendAcceptanceToAdmin = Safe(() => new AgreementPolicy(source).SendAcceptanceToAdmin);
            target.UserAgreementFileName = Safe(() => new AgreementPolicy(source).UserAgreementFileName);
            target.UserAgreementData = Safe(() => new AgreementPolicy(source).UserAgreementData);
            return target;
        }

        private static partial void FillUserSettingsTypeCore(AgreementPolicyUi source, UserSettings target);

        public static UserSettings ToUserSettings(AgreementPolicyUi source)
        {
            UserSettings Construct(AgreementPolicyUi policy)
            {
                var userSettings = new UserSettings();
                // Both limits are stored through string interpolation, which formats with the
                // current culture.
                userSettings[UserSettings.CLOUD_AGREEMENT_LIMIT_OF_SHOW] = $"{policy.LimitOfShow}";
                userSettings[UserSettings.CLOUD_AGREEMENT_LIMIT_OF_SHOWTIME] = $"{policy.LimitOfShowTime}";
                // The date and the agreement data are converted to stored text by AgreementPolicy
                // helpers rather than by interpolation.
                userSettings[UserSettings.CLOUD_AGREEMENT_MINIMUM_SIGNATURES_DATE] = AgreementPolicy.MinimumSignaturesDateFormat(policy.MinimumSignaturesDate);

                userSettings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_MESSAGE] = policy.AgreementMessage;
                userSettings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_THANKYOU] = policy.ThankYouMessage;
                // This flag is stored as "1" or "0", unlike the Azure flags, which are written
                // through ToString with the invariant culture.
                userSettings[UserSettings.CLOUD_AGREEMENT_POLICY_SEND_ACCEPTANCE_TO_ADMIN] = policy.SendAcceptanceToAdmin ? "1" : "0";
                userSettings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF_FILE_NAME] = policy.UserAgreementFileName;
                userSettings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF] = AgreementPolicy.UserAgreementDataFormat(policy.UserAgreementData);

                return userSettings;
            }
            // Null input returns null before Construct or the generated fill runs.
            if (source == null) return null;
            var userSettings = Construct(source);
            FillUserSettingsTypeCore(source, userSettings);
            return userSettings;
        }

        /// <summary>
        /// The body is generated by Mapperly, copying an AzureOffer into its UI model.
        /// </summary>
        public static partial AzureCspOfferUi ToAzureCspOfferUi(AzureOffer source);

        /// <summary>
        /// OfferId is excluded, so the generated mapping from the UI model never assigns it on the
        /// resulting AzureOffer.
        /// </summary>
        [MapperIgnoreTarget(nameof(AzureOffer.OfferId))]
        private static partial AzureOffer ToAzureOfferCore(AzureCspOfferUi source);
    }
}
