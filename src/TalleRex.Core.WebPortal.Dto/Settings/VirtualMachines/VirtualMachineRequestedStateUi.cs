namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// The state the virtual machines grid asks a machine to go to: Enabled starts it, ShuttingDown shuts the
/// guest down, Disabled turns it off, Reset, Paused, Suspended saves its state, SuspendedBackupApp saves
/// it and backs it up, BackupApp backs it up. The machine's General tab also asks for Reboot, a restart
/// through the guest (Reset is the hard one), which no other member means.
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
    BackupApp,
    Reboot
}
