using System.Globalization;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Reads the Azure policy out of its stored settings, the inverse of what the portal's mapper
/// (WebMapper.AzureCspPolicy ToUserSettings) writes. The billing policy is one semicolon-separated value of 14
/// positions: start day; budget; 1; limit policy; warning percentage; _; exceed alert; warning alert;
/// partner type (int); collect flag; 1; _; end offset; sync flag. A missing or unreadable position or
/// key reads as its plain default (0, false, null).
/// </summary>
public class AzurePolicy
{
    private readonly UserSettings settings;
    private readonly string[] billing;

    public AzurePolicy(UserSettings settings)
    {
        this.settings = settings;
        billing = (settings[UserSettings.AZURE_BILLING_POLICY] ?? string.Empty).Split(';');
    }

    public string AipAccountName => settings[UserSettings.AIP_ACCOUNT_NAME];
    public string AipClientId => settings[UserSettings.AIP_APP_CLIENT_ID];
    public string AipAppDisplayName => settings[UserSettings.AIP_APP_DISPLAY_NAME];
    public bool AipEnabled => settings.GetBool(UserSettings.AIP_ENABLED);
    public string AipTenantId => settings[UserSettings.AIP_TENANT_ID];
    public string AipLabelId => settings["MsolAipLabelId"];

    public int AzureBillingPeriodStartDay => Int(Billing(0));
    // The writer puts the budget in with the current culture, so it is read back with it.
    public decimal DefaultBudget => decimal.TryParse(Billing(1), NumberStyles.Number, CultureInfo.CurrentCulture, out var budget) ? budget : 0;
    public int SystemwideLimitPolicy => Int(Billing(3));
    public int WarningPercentage => Int(Billing(4));
    public int AzureBudgetExceedAlert => Int(Billing(6));
    public int AzureBudgetWarningAlert => Int(Billing(7));
    public int PartnerType => Int(Billing(8));
    public bool CollectAdditionalSubscriptions => Bool(Billing(9));
    public int BillingPeriodEndOffset => Int(Billing(12));
    public bool SyncAdministrativeUnits => Bool(Billing(13));

    public string PartnerApplicationClientId => settings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_ID];
    public string PartnerApplicationClientSecret => settings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_SECRET];
    public string PartnerApplicationName => settings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_NAME];
    public string PartnerId => settings[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_ID];
    public int DaysBeforeTenantCredentialsExpire => Int(settings[UserSettings.AZURE_AUTHORIZE_POLICY_DAYS_BEFORE_CREDENTIALS_EXPIRE]);
    public string ApiAuthRefreshToken => settings[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN];
    public string PartnerInvitationLink => settings[UserSettings.AZURE_PARTNER_INVITATION_LINK];

    public string MsolDefaultDomain => settings["MsolDefaultDomain"];
    public string PartnerNativeClientId => settings["MsolPartnerNativeClientId"];
    public string PartnerUserName => settings["MsolPartnerUserName"];
    public string AzureCurrency => settings["MsolAzureCurrency"];
    public string AzureRegion => settings["MsolAzureRegion"];
    public int DefaultMsolServiceId => Int(settings["DefaultMsolServiceId"]);

    public bool AzureDeviceLogAnalyticsEnabled => settings.GetBool(UserSettings.AZURE_DEVICE_LOG_ANALYTICS_ENABLED);
    public bool AzureSyncSentinelWatchLists => settings.GetBool(UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS);
    public string AzureSyncSentinelWatchListsTenantsSelectedValue => settings[UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_TENANT_ID];
    public string AzureSyncSentinelWatchListsWorkspaceId => settings[UserSettings.AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_WORKSPACE_ID];

    private string Billing(int position) => position < billing.Length ? billing[position] : null;

    private static int Int(string value) => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : 0;

    private static bool Bool(string value) => bool.TryParse(value, out var result) && result;
}
