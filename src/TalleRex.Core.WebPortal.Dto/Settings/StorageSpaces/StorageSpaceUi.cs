/*
 * Describes a storage space by its service, level and volume, usage and disabled flags, a quota
 * size with its type from the organization DTOs, a path, and several size figures.
 */
using TalleRex.Core.WebPortal.Dto.Organizations;

namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class StorageSpaceUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int ServiceId { get; set; }
    public string ServiceName { get; set; }
    public int LevelId { get; set; }
    public int VolumeId { get; set; }
    public string VolumeName { get; set; }
    public bool IsUsed { get; set; }
    public bool IsDisabled { get; set; }

    public long FsrmQuotaSizeBytes { get; set; }
    public Organizations.Organization.FolderQuotaType FsrmQuotaType { get; set; }

    /// <summary>
    /// UsedSizeBytes and ActuallyUsedInBytes are separate settable values, and nothing here derives
    /// one from the other or from the quota.
    /// </summary>
    public long UsedSizeBytes { get; set; }
    public long DiskFreeSpaceInBytes { get; set; }

    /// <summary>
    /// real used folder size, alternative of UsedSizeBytes
    /// </summary>
    public long ActuallyUsedInBytes { get; set; }
    
    /// <summary>
    /// Path is a plain string, with no check that it lies on the named volume.
    /// </summary>
    public string Path { get; set; }
}
