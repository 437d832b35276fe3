namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Return code of a virtualization operation.
/// </summary>
public enum ReturnCode
{
    OK = 0,
    Completed,

    /// <summary>The host started a job for the operation (the WMI method's 4096); poll it by its ID.</summary>
    JobStarted = 4096
}
