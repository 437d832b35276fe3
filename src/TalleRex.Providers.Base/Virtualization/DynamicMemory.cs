namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Dynamic memory of a virtual machine: sizes in megabytes, Buffer and Priority in percent.
/// </summary>
public class DynamicMemory
{
    public bool Enabled { get; set; }
    public int Minimum { get; set; }
    public int Maximum { get; set; }
    public int Buffer { get; set; }
    public int Priority { get; set; }
}
