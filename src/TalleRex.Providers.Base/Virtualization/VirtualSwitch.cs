namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A virtual switch of a Hyper-V host.</summary>
public class VirtualSwitch
{
    public string SwitchId { get; set; }
    public string Name { get; set; }
    public string SwitchType { get; set; }
}
