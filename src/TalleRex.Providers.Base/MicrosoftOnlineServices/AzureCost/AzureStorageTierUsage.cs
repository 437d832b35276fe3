namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// The blob capacity of a storage account per access tier, from its latest metric samples, with
/// whether a lifecycle management policy moves data between tiers.
/// </summary>
public class AzureStorageTierUsage
{
    public string AccountName { get; set; }
    public string ResourceGroupName { get; set; }
    public AzureStorageTierUsageItem[] Tiers { get; set; }
    public double TotalCapacityBytes { get; set; }
    /// <summary>The newest sample time across the tiers; null when no tier had a sample.</summary>
    public DateTime? AsOfUtc { get; set; }
    public bool LifecyclePolicyExists { get; set; }
    public int LifecycleRuleCount { get; set; }
}
