namespace TalleRex.Providers.Base.Virtualization;

public class PortProfile
{
    public string Id { get; set; }
    public string Name { get; set; }
}
