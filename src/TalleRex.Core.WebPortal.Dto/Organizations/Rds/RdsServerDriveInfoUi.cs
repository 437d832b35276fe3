namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A disk drive of an RDS server, with its size and free space in MB.
/// </summary>
public class RdsServerDriveInfoUi
{
    public string DeviceId { get; set; }
    public string VolumeName { get; set; }
    public double SizeMb { get; set; }
    public double FreeSpaceMb { get; set; }
}
