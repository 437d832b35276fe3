namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A virtual machine template of the SCVMM library.</summary>
public class ScvmmVmTemplate
{
    public string Id { get; set; }
    public string Name { get; set; }
}
