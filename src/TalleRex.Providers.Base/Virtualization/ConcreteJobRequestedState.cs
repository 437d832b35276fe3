namespace TalleRex.Providers.Base.Virtualization;

/// <summary>State a job is asked to move to; values as CIM_ConcreteJob.RequestStateChange.</summary>
public enum ConcreteJobRequestedState
{
    Start = 2,
    Suspend = 3,
    Terminate = 4,
    Kill = 5,
    Service = 6
}
