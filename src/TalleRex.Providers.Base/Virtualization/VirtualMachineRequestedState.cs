namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// The state change asked of a virtual machine.
/// </summary>
public enum VirtualMachineRequestedState
{
    Start,
    TurnOff,
    ShutDown,
    Reboot,
    Reset,
    Pause,
    Resume,
    Save
}
