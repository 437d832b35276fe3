namespace TalleRex.Providers.Base.Virtualization;

public class VirtualSwitch
{
    public string SwitchId { get; set; }
    public string Name { get; set; }
}
