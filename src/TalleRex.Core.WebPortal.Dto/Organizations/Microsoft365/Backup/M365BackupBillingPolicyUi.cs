namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A Microsoft 365 Backup billing policy of the tenant: the app and Azure subscription it bills to, and whether it can be used for backup.
/// </summary>
public class M365BackupBillingPolicyUi
{
    public string ApplicationId { get; set; }
    public string AzureSubscriptionId { get; set; }
    public string ResourceGroup { get; set; }
    public string AzureRegion { get; set; }
    public string UsageCharges { get; set; }
    public bool IsActivated { get; set; }
    public string SubscriptionState { get; set; }
    public bool IsOurApp { get; set; }
    public bool IsUsableForBackup { get; set; }
}
