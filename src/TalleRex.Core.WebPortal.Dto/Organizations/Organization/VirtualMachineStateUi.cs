namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' VirtualMachineState, in its order (its alias SavedState is Saved), which the server's mapper converts from by name.
/// </summary>
public enum VirtualMachineStateUi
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
    FastSaving
}
