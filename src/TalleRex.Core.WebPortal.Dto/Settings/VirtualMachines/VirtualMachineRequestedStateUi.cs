namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// The state the virtual machines grid asks a machine to go to: Enabled starts it, ShuttingDown shuts the
/// guest down, Disabled turns it off, Reset, Paused, Suspended saves its state, SuspendedBackupApp saves
/// it and backs it up, BackupApp backs it up.
/// </summary>
public enum VirtualMachineRequestedStateUi
{
    Enabled,
    ShuttingDown,
    Disabled,
    Reset,
    Paused,
    Suspended,
    SuspendedBackupApp,
    BackupApp
}
