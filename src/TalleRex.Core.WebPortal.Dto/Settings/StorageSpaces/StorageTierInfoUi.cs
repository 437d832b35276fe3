/*
 * Holds a tier's free physical size and a divisor size as longs.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageTierInfoUi
{
    public long PhysicalFreeSize { get; set; }
    public long PhysicalDivisorSize { get; set; }
}
