namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// Free space of the capacity and performance tiers of a Storage Spaces Direct service.
/// </summary>
public class StorageTiersInfo
{
    public StorageTierInfo CapacityTierInfo { get; set; }
    public StorageTierInfo PerformanceTierInfo { get; set; }
}
