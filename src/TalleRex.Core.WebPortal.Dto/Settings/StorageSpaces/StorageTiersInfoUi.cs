/*
 * Groups capacity and performance tier info; neither one is created by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageTiersInfoUi
{
    public StorageTierInfoUi CapacityTierInfo { get; set; }
    public StorageTierInfoUi PerformanceTierInfo { get; set; }
}
