namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// One page of VirtualMachineMetaItem rows and the total count of rows matching the filter.
/// </summary>
public class VirtualMachineMetaItemsPaged
{
    public int Count { get; set; }
    public VirtualMachineMetaItem[] Items { get; set; }
}
