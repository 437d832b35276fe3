namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex reason.
/// </summary>
public enum DexReason
{
    Cpu,
    Memory,
    DiskCapacity,
    DiskPerformance,
    DexEvents,
    Connectivity,
    Gpu,
    Hardware,
    Wifi,
    UpdateHealth,
    None,
}
