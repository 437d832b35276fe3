namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// What an RDS server reports about itself: status, processor, memory, drives and network adapters.
/// </summary>
public class RdsServerInfoUi
{
    public string Status { get; set; }
    public int NumberOfCores { get; set; }
    public int MaxClockSpeed { get; set; }
    public int LoadPercentage { get; set; }
    public double MemoryAllocatedMb { get; set; }
    public double FreeMemoryMb { get; set; }
    public double UsedMemoryMb { get; set; }
    public RdsServerDriveInfoUi[] Drives { get; set; } = [];
    public RdsNetworkAdapterInfoUi[] NetworkAdapters { get; set; } = [];
}
