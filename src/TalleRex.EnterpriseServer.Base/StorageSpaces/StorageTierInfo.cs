namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// Free physical space of one storage tier and the divisor its resiliency applies to it.
/// </summary>
public class StorageTierInfo
{
    public long PhysicalFreeSize { get; set; }
    public long PhysicalDivisorSize { get; set; }
}
