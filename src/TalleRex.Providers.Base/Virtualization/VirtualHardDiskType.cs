namespace TalleRex.Providers.Base.Virtualization;

/// <summary>Kind of a virtual hard disk; values as Hyper-V's VhdType.</summary>
public enum VirtualHardDiskType
{
    Fixed = 2,
    Dynamic = 3,
    Differencing = 4
}
