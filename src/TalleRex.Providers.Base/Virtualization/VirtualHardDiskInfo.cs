namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// A virtual hard disk attached to a virtual machine: its file and where it sits on the
/// machine's disk controllers.
/// </summary>
public class VirtualHardDiskInfo
{
    public string Name { get; set; }
    public string Path { get; set; }
    public string ControllerType { get; set; }
    public int ControllerNumber { get; set; }
    public int ControllerLocation { get; set; }
    /// <summary>The size the disk offers its machine, in bytes.</summary>
    public long MaxInternalSize { get; set; }
}
