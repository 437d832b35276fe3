using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

/// <summary>
/// Reads virtual machines from what the Hyper-V cmdlets return (Get-VM, Get-VMIntegrationService).
/// </summary>
public static class VirtualMachineHelper
{
    public const long Megabyte = 1024 * 1024;

    /// <summary>
    /// The VM's state from Hyper-V's VMState name. The "...Critical" states (e.g. RunningCritical:
    /// the VM runs but its storage is unreachable) count as the plain state; a name no member has
    /// is Unknown.
    /// </summary>
    public static VirtualMachineState GetVMState(string? state)
    {
        if (string.IsNullOrEmpty(state))
            return VirtualMachineState.Unknown;

        if (state.EndsWith("Critical", StringComparison.Ordinal))
            state = state[..^"Critical".Length];

        return Enum.TryParse(state, ignoreCase: true, out VirtualMachineState result)
            ? result
            : VirtualMachineState.Unknown;
    }

    /// <summary>
    /// Maps one Get-VM object. Memory is given in bytes and kept in megabytes; uptime is kept in
    /// milliseconds.
    /// </summary>
    public static VirtualMachine CreateVirtualMachineFromPsObject(PSObject rawVm)
    {
        var vm = new VirtualMachine
        {
            VirtualMachineId = rawVm.GetString("Id"),
            Name = rawVm.GetString("Name"),
            State = GetVMState(rawVm.GetString("State")),
            CpuUsage = (int)rawVm.GetInt("CPUUsage"),
            RamUsage = rawVm.GetInt("MemoryAssigned") / Megabyte,
            RamSize = rawVm.GetInt("MemoryStartup") / Megabyte,
            Status = rawVm.GetString("Status"),
            Generation = (int)rawVm.GetInt("Generation"),
            ProcessorCount = (int)rawVm.GetInt("ProcessorCount"),
            ParentSnapshotId = rawVm.GetString("ParentSnapshotId"),
            CreatedDate = rawVm.GetProperty<DateTime>("CreationTime"),
            Hostname = rawVm.GetString("ComputerName"),
        };
        // A VM created before generations existed reports none: it is a first-generation one.
        if (vm.Generation == 0)
            vm.Generation = 1;
        vm.CpuCores = vm.ProcessorCount;

        var uptime = rawVm.GetProperty("Uptime");
        if (uptime is TimeSpan span)
            vm.Uptime = Convert.ToInt64(span.TotalMilliseconds);

        // The state arrives as Hyper-V's own enum (or its name); an unknown name reads as not
        // replicated.
        vm.ReplicationState = Enum.TryParse(rawVm.GetString("ReplicationState"), true, out ReplicationState replication)
            ? replication
            : ReplicationState.NotReplicated;
        return vm;
    }

    /// <summary>
    /// The guest's heartbeat, from the Heartbeat integration service. A disabled service, or one
    /// that the guest never answered, is None.
    /// </summary>
    public static OperationalStatus GetVMHeartBeatStatus(PowerShellManager powerShellManager, string name)
    {
        var command = new Command("Get-VMIntegrationService");
        command.Parameters.Add("VMName", name);
        command.Parameters.Add("Name", "Heartbeat");

        var service = powerShellManager.Execute(command, true).FirstOrDefault();
        if (service == null || !service.GetBool("Enabled"))
            return OperationalStatus.None;

        return GetHeartbeatStatus(service.GetString("PrimaryStatusDescription"));
    }

    /// <summary>
    /// The status from the integration service's description text: "OK", "No Contact",
    /// "Lost Communication", ... (spaces are not part of the names).
    /// </summary>
    public static OperationalStatus GetHeartbeatStatus(string? description)
    {
        var name = (description ?? string.Empty).Replace(" ", string.Empty);
        return Enum.TryParse(name, true, out OperationalStatus status) ? status : OperationalStatus.None;
    }
}
