namespace TalleRex.Providers.Base.Virtualization;

public class VirtualMachineSnapshot
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string ParentId { get; set; }
}
