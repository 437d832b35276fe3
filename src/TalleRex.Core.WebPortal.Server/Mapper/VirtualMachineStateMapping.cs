using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// The virtual machines controller's state and counter enums against the provider's, so its calls pass the page
/// enums to the es client unchanged. The counters have the same names in the same order.
/// </summary>
public static class VirtualMachineStateMapping
{
    /// <summary>
    /// Enabled starts the machine, ShuttingDown shuts the guest down, Disabled turns it off, Paused pauses it,
    /// Suspended saves its state; Reset and Reboot are the same. The backup requests (BackupApp,
    /// SuspendedBackupApp) have no state change on the provider and are refused.
    /// </summary>
    public static VirtualMachineRequestedState ToRequestedState(this VirtualMachineRequestedStateUi state) => state switch
    {
        VirtualMachineRequestedStateUi.Enabled => VirtualMachineRequestedState.Start,
        VirtualMachineRequestedStateUi.ShuttingDown => VirtualMachineRequestedState.ShutDown,
        VirtualMachineRequestedStateUi.Disabled => VirtualMachineRequestedState.TurnOff,
        VirtualMachineRequestedStateUi.Reset => VirtualMachineRequestedState.Reset,
        VirtualMachineRequestedStateUi.Paused => VirtualMachineRequestedState.Pause,
        VirtualMachineRequestedStateUi.Suspended => VirtualMachineRequestedState.Save,
        VirtualMachineRequestedStateUi.Reboot => VirtualMachineRequestedState.Reboot,
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, "The virtual machine can't be asked for this state.")
    };

    public static Task<ResultObject> ChangeVirtualMachineStateAsync(this esVirtualizationServer server, int itemId, VirtualMachineRequestedStateUi state) =>
        server.ChangeVirtualMachineStateAsync(itemId, state.ToRequestedState());

    public static Task<PerformanceMetric[]> GetPerformanceMetricsAsync(this esVirtualizationServer server, int itemId, string vmId, PerformanceMetricCounterUi counter) =>
        server.GetPerformanceMetricsAsync(itemId, vmId, (PerformanceMetricCounter)counter);
}
