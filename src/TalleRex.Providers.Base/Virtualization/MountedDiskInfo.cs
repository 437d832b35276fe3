namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A virtual hard disk mounted on the host: its disk and the volumes on it.</summary>
public class MountedDiskInfo
{
    public string DiskAddress { get; set; }
    public int DiskNumber { get; set; }
    public string[] DiskVolumes { get; set; }
}
