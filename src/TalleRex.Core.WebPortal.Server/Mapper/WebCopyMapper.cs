/*
 * Makes field-by-field copies of Azure CSP policy view models, so a caller can change a copy
 * without touching the original instance. CopyAsAzureCspPolicyUi builds a new AzureCspPolicyUi
 * from the source and assigns each listed property directly. It passes the nested refresh token
 * through MapToRefreshTokenModel, which gives the copy its own RefreshTokenModel. The class keeps
 * no state, so its methods need no call order.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Stateless helpers: each call returns a newly built object and only reads its argument.
/// </summary>
public static class WebCopyMapper
{
    // -----------------------------------------------------------------------
    // Azure CSP
    // -----------------------------------------------------------------------

    public static AzureCspPolicyUi? CopyAsAzureCspPolicyUi(AzureCspPolicyUi? source)
    {
        // A null source gives null rather than an empty policy, so callers still have to
        // null-check the result.
        if (source is null) return null;

        // Only the properties named in this initializer carry over. A property added to
        // AzureCspPolicyUi but not listed here keeps whatever value a new instance starts with.
        return new AzureCspPolicyUi
        {
            AipRefreshToken = MapToRefreshTokenModel(source.AipRefreshToken),
            AipAccountName = source.AipAccountName,
            AipAppClientId = source.AipAppClientId,
            AipAppClientSecret = source.AipAppClientSecret,
            AipTenantId = source.AipTenantId,
            UseExistingAipAppSecret = source.UseExistingAipAppSecret,
            AipEnabled = source.AipEnabled,
            AipAppDisplayName = source.AipAppDisplayName,
            AipLabelId = source.AipLabelId,
            AzureBillingPeriodStartDay = source.AzureBillingPeriodStartDay,
            DefaultBudget = source.DefaultBudget,
            SystemWideLimitPolicy = source.SystemWideLimitPolicy,
            WarningPercentage = source.WarningPercentage,
            CollectAdditionalSubscriptions = source.CollectAdditionalSubscriptions,
            PartnerType = source.PartnerType,
            SubscriptionType = source.SubscriptionType,
            BillingPeriodEndOffset = source.BillingPeriodEndOffset,
            PartnerApplicationClientId = source.PartnerApplicationClientId,
            PartnerApplicationClientSecret = source.PartnerApplicationClientSecret,
            PartnerApplicationName = source.PartnerApplicationName,
            PartnerId = source.PartnerId,
            DaysBeforeTenantCredentialsExpire = source.DaysBeforeTenantCredentialsExpire,
            SyncAdministrativeUnits = source.SyncAdministrativeUnits,
            MsolDefaultDomain = source.MsolDefaultDomain,
            PartnerNativeClientId = source.PartnerNativeClientId,
            PartnerUserName = source.PartnerUserName,
            AzureCurrency = source.AzureCurrency,
            AzureRegion = source.AzureRegion,
            AzureBudgetExceedAlert = source.AzureBudgetExceedAlert,
            AzureBudgetWarningAlert = source.AzureBudgetWarningAlert,
            UseExistingPartnerAppSecret = source.UseExistingPartnerAppSecret,
            AzureDeviceLogAnalyticsEnabled = source.AzureDeviceLogAnalyticsEnabled,
            AzureSyncSentinelWatchLists = source.AzureSyncSentinelWatchLists,
            AzureSyncSentinelWatchListsTenantsSelectedValue = source.AzureSyncSentinelWatchListsTenantsSelectedValue,
            AzureSyncSentinelWatchListsWorkspaceId = source.AzureSyncSentinelWatchListsWorkspaceId,
            PartnerInvitationLink = source.PartnerInvitationLink,
            AipRefreshTokenUpdating = source.AipRefreshTokenUpdating,
            DefaultMsolServiceId = source.DefaultMsolServiceId,
            Source = source.Source,
            OverrideEnabled = source.OverrideEnabled
        };
    }

    /// <summary>
    /// Copies the five token fields into a new instance. Changing the token on the copy then leaves
    /// the source's token object as it was.
    /// </summary>
    private static RefreshTokenModel MapToRefreshTokenModel(RefreshTokenModel source)
    {
        return new RefreshTokenModel
        {
            TenantId = source.TenantId,
            AppClientId = source.AppClientId,
            AppClientSecret = source.AppClientSecret,
            UseExistingAppSecret = source.UseExistingAppSecret,
            AccountName = source.AccountName
        };
    }
}
