namespace TalleRex.Providers.Base.Virtualization;

/// <summary>Result of a request to change a job's state; values as CIM_ConcreteJob.RequestStateChange.</summary>
public enum ChangeJobStateReturnCode
{
    Completed = 0,
    NotSupported = 1,
    UnknownError = 2,
    CannotCompleteWithinTimeoutPeriod = 3,
    Failed = 4,
    InvalidParameter = 5,
    InUse = 6,
    MethodParametersChecked = 4096,
    InvalidStateTransition = 4097,
    UseOfTimeoutParameterNotSupported = 4098,
    Busy = 4099
}
