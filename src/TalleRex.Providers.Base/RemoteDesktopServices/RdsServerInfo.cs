namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// State of an RDS server: status, processor, memory (MB), drives, network adapters, and its collections and sessions.
/// </summary>
public class RdsServerInfo
{
    public string Status { get; set; }
    public int NumberOfCores { get; set; }
    public int MaxClockSpeed { get; set; }
    public int LoadPercentage { get; set; }
    public double MemoryAllocatedMb { get; set; }
    public double FreeMemoryMb { get; set; }
    public double UsedMemoryMb { get; set; }
    public RdsServerDriveInfo[] Drives { get; set; }
    public RdsNetworkAdapterInfo[] NetworkAdapters { get; set; }
    public RdsCollection[] RdsCollections { get; set; }
    public RdsUserSession[] RdsUserSessions { get; set; }
}
