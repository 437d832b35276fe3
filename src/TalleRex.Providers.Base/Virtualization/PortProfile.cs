namespace TalleRex.Providers.Base.Virtualization;

/// <summary>An SCVMM virtual network adapter port profile.</summary>
public class PortProfile
{
    public string Id { get; set; }
    public string Name { get; set; }
}
