namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// What a virtualization operation answers: the job it started and its return code.
/// </summary>
public class JobResult
{
    public ConcreteJob Job { get; set; }
    public ReturnCode ReturnValue { get; set; }
}
