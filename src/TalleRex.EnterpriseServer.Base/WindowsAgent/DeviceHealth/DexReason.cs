namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: the factors that pull a device's DEX score down; a device or a dashboard filter can carry
/// several at once.
/// </summary>
[Flags]
public enum DexReason
{
    None = 0,
    Cpu = 1 << 0,
    Memory = 1 << 1,
    DiskCapacity = 1 << 2,
    DiskPerformance = 1 << 3,
    DexEvents = 1 << 4,
    Connectivity = 1 << 5,
    Gpu = 1 << 6,
    Hardware = 1 << 7,
    Wifi = 1 << 8,
    UpdateHealth = 1 << 9,
}
