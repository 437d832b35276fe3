namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// Written from its callers: the actions of the virtual machines table's action menu. A set of
/// flags: the table combines the actions a package may not run and hides them (None, the zero
/// value, is the empty set and the menu's placeholder).
/// </summary>
[Flags]
public enum VmActionTypes
{
    None = 0,
    StartVm = 1 << 0,
    ShutdownVm = 1 << 1,
    TurnOffVm = 1 << 2,
    Reset = 1 << 3,
    PauseVm = 1 << 4,
    ShutdownSaveState = 1 << 5,
    ShutdownSaveStateAndBackup = 1 << 6,
    Backup = 1 << 7,
    CreateSnapshot = 1 << 8,
}
