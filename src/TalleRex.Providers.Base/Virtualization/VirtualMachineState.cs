namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// State of a virtual machine; the names are those of Hyper-V's VMState.
/// </summary>
public enum VirtualMachineState
{
    Unknown = 0,
    Other,
    Running,
    Off,
    Stopping,
    Saved,
    Paused,
    Starting,
    Reset,
    Saving,
    Pausing,
    Resuming,
    FastSaved,
    FastSaving,
    SavedState = Saved
}
