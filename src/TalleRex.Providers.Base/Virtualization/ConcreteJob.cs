namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// A job running on the virtualization host.
/// </summary>
public class ConcreteJob
{
    public string Id { get; set; }
    public ConcreteJobState JobState { get; set; }
}
