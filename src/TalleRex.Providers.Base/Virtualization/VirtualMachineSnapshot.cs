namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A checkpoint of a virtual machine; snapshots form a tree through ParentId.</summary>
public class VirtualMachineSnapshot
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ParentId { get; set; }
    public DateTime Created { get; set; }
    /// <summary>The snapshot the running machine branches from.</summary>
    public bool IsCurrent { get; set; }
}
