namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// The capacity and blob count of one access tier of a storage account.
/// </summary>
public class AzureStorageTierUsageItem
{
    public string Tier { get; set; }
    public double CapacityBytes { get; set; }
    public double BlobCount { get; set; }
}
