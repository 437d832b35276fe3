namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// Physical and volume totals of a Storage Spaces Direct service.
/// </summary>
public class StorageSpaceDirectInfo
{
    public long PhysicalTotalSize { get; set; }
    public long PhysicalAllocatedSize { get; set; }
    public long VolumesTotalSize { get; set; }
    public long VolumeFreeSize { get; set; }
}
