namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup billing policy (the Azure subscription the backup storage is billed to).
/// </summary>
public class M365BackupBillingPolicy
{
    public string ApplicationId { get; set; }
    public string AzureSubscriptionId { get; set; }
    public string ResourceGroup { get; set; }
    public string AzureRegion { get; set; }
    public string UsageCharges { get; set; }
    public bool IsActivated { get; set; }
    public string SubscriptionState { get; set; }
    public bool IsOurApp { get; set; }
    /// <summary>Activated by SharePoint, its subscription active (or not reported).</summary>
    public bool IsUsableForBackup => IsActivated && (string.IsNullOrEmpty(SubscriptionState)
        || string.Equals(SubscriptionState, "Active", StringComparison.OrdinalIgnoreCase) || string.Equals(SubscriptionState, "Enabled", StringComparison.OrdinalIgnoreCase));
}
