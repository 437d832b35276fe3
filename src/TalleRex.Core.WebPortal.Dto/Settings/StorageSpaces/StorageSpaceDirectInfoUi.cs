/*
 * Derives free physical size as total minus allocated, and used volume size as total minus free,
 * so totals of 100 with 30 allocated give 70 free.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceDirectInfoUi
{
    public long PhysicalTotalSize { get; set; }
    public long PhysicalAllocatedSize { get; set; }
    public long PhysicalFreeSize => PhysicalTotalSize - PhysicalAllocatedSize;

    public long VolumesTotalSize { get; set; }
    public long VolumesUsedSize => VolumesTotalSize - VolumeFreeSize;
    public long VolumeFreeSize { get; set; }
}
