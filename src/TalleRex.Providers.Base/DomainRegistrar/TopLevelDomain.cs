namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>A top-level domain the registrar sells.</summary>
public class TopLevelDomain
{
    public string Name { get; set; }
    public string Type { get; set; }
}
