namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// Keys of the settings of a <see cref="VmTemplate"/> (VmTemplateValues.KeyId). The mappers name
/// some keys two ways; the second names are the same keys.
/// </summary>
public enum VmTemplateParameterKey
{
    Generation = 1,
    CpuCores,
    RamSize,
    HddSize,
    HddIoPsMin,
    HddIoPsMax,
    DynamicMemoryEnabled,
    DynamicMemoryMinimum,
    DynamicMemoryMaximum,
    DynamicMemoryBuffer,
    DynamicMemoryPriority,
    Snapshots,
    DvdInstalled,
    BootFromCd,
    NumLock,
    DisableSecureBoot,

    Memory = RamSize,
    XdSize = HddSize,
    MinIops = HddIoPsMin,
    MaxIops = HddIoPsMax,
    DynamicMemoryMinimumMb = DynamicMemoryMinimum,
    DynamicMemoryMaximumMb = DynamicMemoryMaximum,
    EnableSnapshots = Snapshots,
    XdBootFromCD = BootFromCd,
    EnableNumLock = NumLock,
    XdDisableSecureBoot = DisableSecureBoot
}
