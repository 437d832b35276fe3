using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using TalleRex.Base.OS;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

/// <summary>
/// The Hyper-V provider: drives the host named by the ServerName setting (the local one when it
/// is empty) through the Hyper-V PowerShell cmdlets. Later Hyper-V generations and SCVMM derive
/// from it and override the hooks (NewVm, OnVmCreated, OnVmUpdated, RefreshVm, ...).
/// </summary>
[SupportedOSPlatform("windows")]
public partial class HyperV2012R2 : HostingServiceProviderBase, IVirtualizationServer
{
    /// <summary>The Hyper-V host; null or empty for this machine.</summary>
    protected string? ServerNameSettings => ProviderSettings["ServerName"];

    public override bool IsInstalled()
        => Runtime.OS.WindowsVersion == WindowsVersions.Windows2012R2;

    // ---------------------------------------------------------------
    // PowerShell sessions
    // ---------------------------------------------------------------

    /// <summary>
    /// A session whose Hyper-V cmdlets act on the given host (added as -ComputerName). Callers
    /// dispose it.
    /// </summary>
    protected virtual PowerShellManager GetPsManagerByServer(string? serverName)
        => new PowerShellManager(null, serverName);

    /// <summary>A session on the host that runs the virtual machine.</summary>
    protected PowerShellManager GetPsManager(string virtualMachineId)
        => GetPsManagerByServer(GetVmServer(virtualMachineId));

    // ---------------------------------------------------------------
    // Servers
    // ---------------------------------------------------------------

    /// <summary>Every host this service manages: the configured one.</summary>
    protected virtual string?[] GetAllServers() => new[] { ServerNameSettings };

    public virtual string[] GetServers()
        => GetAllServers().Select(s => s ?? string.Empty).ToArray();

    /// <summary>The host that runs the virtual machine: the configured one.</summary>
    public virtual string GetVmServer(string virtualMachineId) => ServerNameSettings ?? string.Empty;

    // ---------------------------------------------------------------
    // Virtual machines
    // ---------------------------------------------------------------

    public virtual VirtualMachine GetVirtualMachine(string virtualMachineId)
        => GetVirtualMachineInternal(virtualMachineId, VMInfoMode.Summary, null, null);

    public virtual VirtualMachine GetVirtualMachineWithServerAndClusterName(string virtualMachineId,
        string? dispatchedServerName, string? dispatchedClusterName)
        => GetVirtualMachineInternal(virtualMachineId, VMInfoMode.Summary, dispatchedServerName, dispatchedClusterName);

    public virtual VirtualMachine GetVirtualMachineEx(string virtualMachineId, VMInfoMode mode)
        => GetVirtualMachineInternal(virtualMachineId, mode, null, null);

    /// <summary>
    /// Reads the VM with Get-VM -Id on its host (the dispatched server when the caller knows it),
    /// then the parts that mode asks for. A VM the host doesn't know yields one that carries only
    /// the ID. The heartbeat is read unless WithHeartbeat is set (the flag skips that slow read).
    /// </summary>
    protected virtual VirtualMachine GetVirtualMachineInternal(string virtualMachineId, VMInfoMode mode,
        string? dispatchedServerName, string? dispatchedClusterName)
    {
        var server = string.IsNullOrEmpty(dispatchedServerName) ? GetVmServer(virtualMachineId) : dispatchedServerName;
        using var powerShellManager = GetPsManagerByServer(server);

        var rawVm = GetRawVm(powerShellManager, virtualMachineId);
        if (rawVm == null)
            return new VirtualMachine { VirtualMachineId = virtualMachineId };

        var virtualMachine = VirtualMachineHelper.CreateVirtualMachineFromPsObject(rawVm);
        if ((mode & VMInfoMode.WithHeartbeat) != VMInfoMode.WithHeartbeat)
            virtualMachine.Heartbeat = VirtualMachineHelper.GetVMHeartBeatStatus(powerShellManager, virtualMachine.Name);

        FillAdditionalVmValues(virtualMachine, mode, powerShellManager);
        return virtualMachine;
    }

    /// <summary>Fills the adapters, disks, DVD drive, memory and firmware that mode names.</summary>
    protected void FillAdditionalVmValues(VirtualMachine virtualMachine, VMInfoMode mode,
        PowerShellManager powerShellManager)
    {
        var name = virtualMachine.Name;

        if ((mode & VMInfoMode.WithAdapters) == VMInfoMode.WithAdapters)
        {
            virtualMachine.Adapters = ExecuteForVm(powerShellManager, "Get-VMNetworkAdapter", name)
                .Select(a => new VirtualMachineNetworkAdapter
                {
                    Name = a.GetString("Name"),
                    MacAddress = a.GetString("MacAddress"),
                    SwitchName = a.GetString("SwitchName"),
                    Status = JoinValues(a.GetProperty("Status")),
                    IPAddresses = JoinValues(a.GetProperty("IPAddresses")),
                    DynamicMacAddressEnabled = a.GetBool("DynamicMacAddressEnabled")
                })
                .ToArray();
        }

        if ((mode & VMInfoMode.WithDisks) == VMInfoMode.WithDisks)
        {
            virtualMachine.Disks = ExecuteForVm(powerShellManager, "Get-VMHardDiskDrive", name)
                .Select(d => new VirtualHardDiskInfo
                {
                    Name = d.GetString("Name"),
                    Path = d.GetString("Path"),
                    ControllerType = d.GetString("ControllerType"),
                    ControllerNumber = (int)d.GetInt("ControllerNumber"),
                    ControllerLocation = (int)d.GetInt("ControllerLocation")
                })
                .ToArray();
            virtualMachine.VirtualHardDrivePath = virtualMachine.Disks.FirstOrDefault()?.Path;
        }

        if ((mode & VMInfoMode.WithDvd) == VMInfoMode.WithDvd)
            virtualMachine.DvdDriveInstalled = ExecuteForVm(powerShellManager, "Get-VMDvdDrive", name).Count > 0;

        if ((mode & VMInfoMode.WithMemory) == VMInfoMode.WithMemory)
        {
            var memory = ExecuteForVm(powerShellManager, "Get-VMMemory", name).FirstOrDefault();
            if (memory != null)
            {
                virtualMachine.DynamicMemory = new DynamicMemory
                {
                    Enabled = memory.GetBool("DynamicMemoryEnabled"),
                    Minimum = (int)(memory.GetInt("Minimum") / VirtualMachineHelper.Megabyte),
                    Maximum = (int)(memory.GetInt("Maximum") / VirtualMachineHelper.Megabyte),
                    Buffer = (int)memory.GetInt("Buffer"),
                    Priority = (int)memory.GetInt("Priority")
                };
            }
        }

        if ((mode & VMInfoMode.WithFirmware) == VMInfoMode.WithFirmware)
        {
            // First-generation machines have a BIOS (NumLock, startup order); later ones UEFI
            // firmware (secure boot, boot order).
            if (virtualMachine.Generation > 1)
            {
                var firmware = ExecuteForVm(powerShellManager, "Get-VMFirmware", name).FirstOrDefault();
                virtualMachine.SecureBootEnabled = firmware?.GetString("SecureBoot") == "On";
                // The first boot entry's device is the DVD drive when the VM boots from CD.
                var firstBoot = (firmware?.GetProperty("BootOrder") as System.Collections.IEnumerable)?
                    .Cast<object>().Select(AsPsObject).FirstOrDefault();
                virtualMachine.BootFromCD = firstBoot?.GetProperty("Device")?.GetType().Name == "DvdDrive";
            }
            else
            {
                var bios = ExecuteForVm(powerShellManager, "Get-VMBios", name).FirstOrDefault();
                virtualMachine.NumLockEnabled = bios?.GetBool("NumLockEnabled") == true;
                virtualMachine.BootFromCD = bios?.GetProperty("StartupOrder") is System.Collections.IEnumerable order
                    && string.Equals(order.Cast<object>().FirstOrDefault()?.ToString(), "CD", StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public virtual VirtualMachine[] GetVirtualMachines()
    {
        var vms = new List<VirtualMachine>();
        foreach (var server in GetAllServers())
        {
            using var powerShellManager = GetPsManagerByServer(server);
            foreach (var rawVm in powerShellManager.Execute(new Command("Get-VM"), true))
                vms.Add(VirtualMachineHelper.CreateVirtualMachineFromPsObject(rawVm));
        }
        return vms.ToArray();
    }

    /// <summary>
    /// Creates the VM on the server, applies its settings, and runs the creation hooks. The VM
    /// comes back with the ID that the host gave it.
    /// </summary>
    public virtual VirtualMachine CreateVirtualMachine(string server, VirtualMachine vm)
    {
        using (var powerShellManager = GetPsManagerByServer(server))
        {
            NewVm(vm, server, powerShellManager);

            // A creation path that doesn't report the ID (e.g. from a VMM template) is looked up
            // by the new VM's name.
            if (string.IsNullOrEmpty(vm.VirtualMachineId))
            {
                var command = new Command("Get-VM");
                command.Parameters.Add("Name", vm.Name);
                vm.VirtualMachineId = powerShellManager.Execute(command, true).FirstOrDefault()?.GetString("Id")
                    ?? throw new InvalidOperationException("Virtual machine " + vm.Name + " was not created");
            }

            UpdateVm(vm, true, powerShellManager);
        }
        OnVmCreated(vm);
        return vm;
    }

    /// <summary>
    /// New-VM with the name, generation, startup memory and system disk of vm; its one adapter on the switch of vm's
    /// first adapter, and Add-VMNetworkAdapter for the others.
    /// </summary>
    protected virtual void NewVm(VirtualMachine virtualMachine, string server, PowerShellManager powerShellManager)
    {
        var command = new Command("New-VM");
        command.Parameters.Add("Name", virtualMachine.Name);
        command.Parameters.Add("Generation", virtualMachine.Generation > 1 ? 2 : 1);
        command.Parameters.Add("MemoryStartupBytes", virtualMachine.RamSize * VirtualMachineHelper.Megabyte);
        if (!string.IsNullOrEmpty(virtualMachine.VirtualHardDrivePath))
            command.Parameters.Add("VHDPath", virtualMachine.VirtualHardDrivePath);
        var adapters = virtualMachine.Adapters ?? Array.Empty<VirtualMachineNetworkAdapter>();
        if (adapters.Length > 0)
            command.Parameters.Add("SwitchName", adapters[0].SwitchName);

        var created = powerShellManager.Execute(command, true).FirstOrDefault();
        virtualMachine.VirtualMachineId = created?.GetString("Id");

        foreach (var adapter in adapters.Skip(1))
        {
            var add = VmCommand("Add-VMNetworkAdapter", virtualMachine.Name);
            add.Parameters.Add("Name", adapter.Name);
            add.Parameters.Add("SwitchName", adapter.SwitchName);
            powerShellManager.Execute(add, true);
        }
    }

    /// <summary>Runs once a new VM has its settings; the Hyper-V host needs nothing more.</summary>
    protected virtual void OnVmCreated(VirtualMachine virtualMachine)
    {
        HyperVLog.LogInfo("Virtual machine created: " + virtualMachine.Name + " " + virtualMachine.VirtualMachineId);
        RefreshVm(virtualMachine.VirtualMachineId);
    }

    /// <summary>Runs after the settings of a VM (isNew: a just-created one) were applied.</summary>
    protected virtual void OnVmUpdated(VirtualMachine virtualMachine, bool isNew)
    {
        RefreshVm(virtualMachine.VirtualMachineId);
    }

    /// <summary>
    /// Lets a manager that caches the host's VMs (SCVMM) read the VM again after a change. The
    /// Hyper-V host itself is always current, so there is nothing to refresh here.
    /// </summary>
    protected virtual void RefreshVm(string virtualMachineId)
    {
        HyperVLog.LogInfo("Virtual machine changed: " + virtualMachineId);
    }

    public virtual VirtualMachine UpdateVirtualMachine(VirtualMachine vm)
    {
        using (var powerShellManager = GetPsManager(vm.VirtualMachineId))
        {
            UpdateVm(vm, false, powerShellManager);
        }
        return vm;
    }

    /// <summary>Applies processors, memory and firmware settings, then the update hook.</summary>
    private void UpdateVm(VirtualMachine vm, bool isNew, PowerShellManager powerShellManager)
    {
        if (vm.CpuCores > 0)
        {
            var processor = VmCommand("Set-VMProcessor", vm.Name);
            processor.Parameters.Add("Count", vm.CpuCores);
            powerShellManager.Execute(processor, true);
        }

        var memory = VmCommand("Set-VMMemory", vm.Name);
        if (vm.RamSize > 0)
            memory.Parameters.Add("StartupBytes", vm.RamSize * VirtualMachineHelper.Megabyte);
        if (vm.DynamicMemory != null)
        {
            memory.Parameters.Add("DynamicMemoryEnabled", vm.DynamicMemory.Enabled);
            if (vm.DynamicMemory.Enabled)
            {
                memory.Parameters.Add("MinimumBytes", vm.DynamicMemory.Minimum * VirtualMachineHelper.Megabyte);
                memory.Parameters.Add("MaximumBytes", vm.DynamicMemory.Maximum * VirtualMachineHelper.Megabyte);
                memory.Parameters.Add("Buffer", vm.DynamicMemory.Buffer);
                memory.Parameters.Add("Priority", vm.DynamicMemory.Priority);
            }
        }
        if (memory.Parameters.Count > 1)
            powerShellManager.Execute(memory, true);

        if (vm.Generation > 1)
        {
            var firmware = VmCommand("Set-VMFirmware", vm.Name);
            firmware.Parameters.Add("EnableSecureBoot", vm.SecureBootEnabled ? "On" : "Off");
            powerShellManager.Execute(firmware, true);
        }
        else
        {
            var bios = VmCommand("Set-VMBios", vm.Name);
            bios.Parameters.Add(vm.NumLockEnabled ? "EnableNumLock" : "DisableNumLock");
            powerShellManager.Execute(bios, true);
        }

        OnVmUpdated(vm, isNew);
    }

    public virtual JobResult ChangeVirtualMachineState(string virtualMachineId, VirtualMachineRequestedState newState)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        return ChangeVirtualMachineStateByName(virtualMachineId, vm.Name, newState);
    }

    /// <summary>
    /// Runs the cmdlets for the requested state. They return when the change is done, so the job
    /// is completed.
    /// </summary>
    public virtual JobResult ChangeVirtualMachineStateByName(string virtualMachineId, string virtualMachineName,
        VirtualMachineRequestedState newState)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        foreach (var command in GetStateCommands(virtualMachineName, newState))
            powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }

    /// <summary>
    /// The cmdlets that bring the VM to the state: TurnOff pulls the plug, ShutDown asks the guest
    /// to shut down, Reboot is a shut-down and a start, Reset a hard restart.
    /// </summary>
    protected static Command[] GetStateCommands(string virtualMachineName, VirtualMachineRequestedState newState)
    {
        Command Cmd(string name, params string[] switches)
        {
            var command = VmCommand(name, virtualMachineName);
            foreach (var s in switches)
                command.Parameters.Add(s);
            return command;
        }

        return newState switch
        {
            VirtualMachineRequestedState.Start => new[] { Cmd("Start-VM") },
            VirtualMachineRequestedState.TurnOff => new[] { Cmd("Stop-VM", "TurnOff") },
            VirtualMachineRequestedState.ShutDown => new[] { Cmd("Stop-VM", "Force") },
            VirtualMachineRequestedState.Reboot => new[] { Cmd("Stop-VM", "Force"), Cmd("Start-VM") },
            VirtualMachineRequestedState.Reset => new[] { Cmd("Restart-VM", "Force") },
            VirtualMachineRequestedState.Pause => new[] { Cmd("Suspend-VM") },
            VirtualMachineRequestedState.Resume => new[] { Cmd("Resume-VM") },
            VirtualMachineRequestedState.Save => new[] { Cmd("Save-VM") },
            _ => throw new ArgumentOutOfRangeException(nameof(newState), newState, null)
        };
    }

    /// <summary>
    /// Asks the guest to shut down (Hyper-V takes no reason; it is logged). With force, the guest's
    /// running programs don't hold the shutdown.
    /// </summary>
    public virtual ReturnCode ShutDownVirtualMachine(string virtualMachineId, bool force, string reason)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        return ShutDownVirtualMachineByName(virtualMachineId, vm.Name, force, reason);
    }

    public virtual ReturnCode ShutDownVirtualMachineByName(string virtualMachineId, string virtualMachineName,
        bool force, string reason)
    {
        HyperVLog.LogInfo("Shut down " + virtualMachineName + ": " + reason);
        var command = VmCommand("Stop-VM", virtualMachineName);
        if (force)
            command.Parameters.Add("Force");

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
        return ReturnCode.OK;
    }

    public virtual JobResult RenameVirtualMachine(string virtualMachineId, string name)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = VmCommand("Rename-VM", vm.Name);
        command.Parameters.Add("NewName", name);

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }

    /// <summary>Removes the VM from the host; its disk files stay.</summary>
    public virtual JobResult DeleteVirtualMachine(string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = VmCommand("Remove-VM", vm.Name);
        command.Parameters.Add("Force");

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }

    // ---------------------------------------------------------------
    // helpers
    // ---------------------------------------------------------------

    private static Command VmCommand(string name, string virtualMachineName)
    {
        var command = new Command(name);
        command.Parameters.Add(name.EndsWith("-VM", StringComparison.Ordinal) ? "Name" : "VMName", virtualMachineName);
        return command;
    }

    private static System.Collections.ObjectModel.Collection<PSObject> ExecuteForVm(
        PowerShellManager powerShellManager, string cmdlet, string virtualMachineName)
        => powerShellManager.Execute(VmCommand(cmdlet, virtualMachineName), true);

    private static PSObject? GetRawVm(PowerShellManager powerShellManager, string virtualMachineId)
    {
        var command = new Command("Get-VM");
        command.Parameters.Add("Id", virtualMachineId);
        return powerShellManager.Execute(command, true).FirstOrDefault();
    }

    private static PSObject AsPsObject(object value) => value as PSObject ?? new PSObject(value);

    /// <summary>A list property (addresses, statuses) as one comma-separated string.</summary>
    private static string JoinValues(object? value) => value switch
    {
        null => string.Empty,
        string s => s,
        System.Collections.IEnumerable items => string.Join(", ", items.Cast<object>()),
        _ => value.ToString() ?? string.Empty
    };
}
