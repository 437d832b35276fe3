/*
 * Describes a disk volume by label, file system, path, drive letter and drive type, with the total
 * and remaining sizes as longs.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public class VolumeUi
{
    public string FileSystemLabel { get; set; }
    public VolumeFileSystem FileSystemType { get; set; }
    public string Path { get; set; }
    public string DriveLetter { get; set; }
    public VolumeDriveType DriveType { get; set; }
    public long Size { get; set; }
    public long SizeRemaining { get; set; }
}
