/*
 * Describes a storage volume on a service: path, file system, drive letter and file server, sizes
 * split by performance and capacity, usage figures, and flags for empty and in-use states.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageVolumeUi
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
    public long SizeBytesCapacity { get; set; } = 0;
    public long UsedSizeBytes { get; set; }

    /// <summary>
    /// real used folder size, alternative of UsedSizeBytes
    /// </summary>
    public long ActuallyUsedSizeBytes { get; set; }

    public bool IsEmpty { get; set; }

    public bool OccupiedByHyperV { get; set; }

    /// <summary>
    /// TotalSizeBytes is set on its own, not summed here from the performance and capacity sizes.
    /// </summary>
    public long TotalSizeBytes { get; set; }
}
