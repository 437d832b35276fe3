namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name. A set of flags
/// (the DEX dashboard sends it as a mask, None = 0 being no filter), bit for bit as the Enterprise Server's
/// DeviceHealth.DexReason, which it maps to; the pages list every member but None as a scored factor.
/// </summary>
[System.Flags]
public enum DexReasonUi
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
