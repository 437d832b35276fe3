namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Return code of a virtualization operation.
/// </summary>
public enum ReturnCode
{
    OK = 0,
    Completed
}
