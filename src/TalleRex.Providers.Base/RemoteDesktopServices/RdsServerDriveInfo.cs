namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A disk drive of an RDS server, with its size and free space in MB.
/// </summary>
public class RdsServerDriveInfo
{
    public string DeviceId { get; set; }
    public string VolumeName { get; set; }
    public double SizeMb { get; set; }
    public double FreeSpaceMb { get; set; }
}
