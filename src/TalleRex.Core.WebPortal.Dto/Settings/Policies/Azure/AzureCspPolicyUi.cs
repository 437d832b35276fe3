using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// The Azure CSP policy: partner application and Partner Center access, Azure billing, AIP, the
/// default Microsoft Online service and Sentinel watchlist sync. The secrets go out blank and a
/// blank secret with UseExisting...Secret keeps the stored one.
/// </summary>
public class AzureCspPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Names of the cookies that carry the session key from the OAuth callback back to the page.
    /// </summary>
    public const string AzureOAuthSessionKey = "AzureOAuthSessionKey";
    public const string AipOAuthSessionKey = "AipOAuthSessionKey";

    public RefreshTokenModel AipRefreshToken { get; set; } = new();
    public string AipAccountName { get; set; }
    public string AipAppClientId { get; set; }
    public string AipAppClientSecret { get; set; }
    public string AipTenantId { get; set; }
    public bool UseExistingAipAppSecret { get; set; }
    public bool AipEnabled { get; set; }
    public string AipAppDisplayName { get; set; }
    public string AipLabelId { get; set; }
    public bool AipRefreshTokenUpdating { get; set; }
    public int AzureBillingPeriodStartDay { get; set; }
    public decimal DefaultBudget { get; set; }
    public int SystemWideLimitPolicy { get; set; }
    public int WarningPercentage { get; set; }
    public bool CollectAdditionalSubscriptions { get; set; }
    public CloudSolutionPartnerType? PartnerType { get; set; }
    public SubscriptionType SubscriptionType { get; set; }
    public int BillingPeriodEndOffset { get; set; }
    public string PartnerApplicationClientId { get; set; }
    public string PartnerApplicationClientSecret { get; set; }
    public string PartnerApplicationName { get; set; }
    public string PartnerId { get; set; }
    public int DaysBeforeTenantCredentialsExpire { get; set; }
    public bool SyncAdministrativeUnits { get; set; }
    public string MsolDefaultDomain { get; set; }
    public string PartnerNativeClientId { get; set; }
    public string PartnerUserName { get; set; }
    public string AzureCurrency { get; set; }
    public string AzureRegion { get; set; }
    public int AzureBudgetExceedAlert { get; set; }
    public int AzureBudgetWarningAlert { get; set; }
    public bool UseExistingPartnerAppSecret { get; set; }
    public bool AzureDeviceLogAnalyticsEnabled { get; set; }
    public bool AzureSyncSentinelWatchLists { get; set; }
    public string AzureSyncSentinelWatchListsTenantsSelectedValue { get; set; }
    public string AzureSyncSentinelWatchListsWorkspaceId { get; set; }
    public string PartnerInvitationLink { get; set; }
    public int DefaultMsolServiceId { get; set; }
}
