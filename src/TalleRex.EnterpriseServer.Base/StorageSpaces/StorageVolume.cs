using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;

namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// A storage volume of a Storage Spaces Direct service, with its sizes on the performance and
/// capacity tiers and how much of it is used.
/// </summary>
public class StorageVolume
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public string Path { get; set; }
    public VolumeFileSystem FileSystem { get; set; }
    public string DriveLetter { get; set; }
    public string FileServer { get; set; }
    public long SizeBytesPerformance { get; set; }
    public long SizeBytesCapacity { get; set; }
    public long TotalSizeBytes { get; set; }
    public long UsedSizeBytes { get; set; }
    public long ActuallyUsedSizeBytes { get; set; }
    public bool IsEmpty { get; set; }
    public bool OccupiedByHyperV { get; set; }
}
