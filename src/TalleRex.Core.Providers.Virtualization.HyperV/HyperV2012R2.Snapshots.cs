using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// Snapshots (checkpoints): Get-VMSnapshot, Checkpoint-VM, Rename-/Restore-/Remove-VMSnapshot.
public partial class HyperV2012R2
{
    public virtual VirtualMachineSnapshot[] GetVirtualMachineSnapshots(string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManager(virtualMachineId);
        return ExecuteForVm(powerShellManager, "Get-VMSnapshot", vm.Name)
            .Select(s => CreateSnapshotFromPsObject(s, vm.ParentSnapshotId))
            .ToArray();
    }

    /// <summary>The snapshot, or null when the VM has none with that ID.</summary>
    public virtual VirtualMachineSnapshot? GetSnapshot(string virtualMachineId, string snapshotId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManager(virtualMachineId);
        var snapshot = FindSnapshot(powerShellManager, vm.Name, snapshotId);
        return snapshot == null ? null : CreateSnapshotFromPsObject(snapshot, vm.ParentSnapshotId);
    }

    /// <summary>
    /// Maps one Get-VMSnapshot object. The snapshot the VM runs from (the VM's ParentSnapshotId) is
    /// the current one.
    /// </summary>
    protected static VirtualMachineSnapshot CreateSnapshotFromPsObject(PSObject snapshot, string? currentSnapshotId)
    {
        var id = snapshot.GetString("Id");
        return new VirtualMachineSnapshot
        {
            Id = id,
            Name = snapshot.GetString("Name"),
            // A first snapshot has no parent: null, which the snapshot tree takes for a root.
            ParentId = snapshot.GetProperty("ParentSnapshotId")?.ToString(),
            Created = snapshot.GetProperty<DateTime>("CreationTime"),
            IsCurrent = !string.IsNullOrEmpty(id) && string.Equals(id, currentSnapshotId, StringComparison.OrdinalIgnoreCase)
        };
    }

    /// <summary>Checkpoint-VM: a snapshot named by Hyper-V (the VM's name and the time).</summary>
    public virtual JobResult CreateSnapshot(string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManager(virtualMachineId);
        ExecuteForVm(powerShellManager, "Checkpoint-VM", vm.Name);
        return JobHelper.CreateSuccessResult();
    }

    public virtual JobResult RenameSnapshot(string virtualMachineId, string snapshotId, string name)
        => ForSnapshot(virtualMachineId, snapshotId, "Rename-VMSnapshot", c => c.Parameters.Add("NewName", name));

    /// <summary>Restore-VMSnapshot: the VM goes back to the snapshot's state.</summary>
    public virtual JobResult ApplySnapshot(string virtualMachineId, string snapshotId)
        => ForSnapshot(virtualMachineId, snapshotId, "Restore-VMSnapshot", c => c.Parameters.Add("Confirm", false));

    /// <summary>Removes the snapshot; its children move up to its parent.</summary>
    public virtual JobResult DeleteSnapshot(string virtualMachineId, string snapshotId)
        => ForSnapshot(virtualMachineId, snapshotId, "Remove-VMSnapshot", _ => { });

    /// <summary>Removes the snapshot with all the snapshots below it.</summary>
    public virtual JobResult DeleteSnapshotSubtree(string virtualMachineId, string snapshotId)
        => ForSnapshot(virtualMachineId, snapshotId, "Remove-VMSnapshot", c => c.Parameters.Add("IncludeAllChildSnapshots"));

    /// <summary>The screen saved in the snapshot, as a PNG image.</summary>
    public virtual byte[]? GetSnapshotThumbnailImage(string virtualMachineId, string snapshotId, ThumbnailSize size)
        => GetThumbnailImage(virtualMachineId, snapshotId, size);

    /// <summary>Runs the cmdlet on the snapshot object (-VMSnapshot), after the extra parameters.</summary>
    private JobResult ForSnapshot(string virtualMachineId, string snapshotId, string cmdlet, Action<Command> addParameters)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManager(virtualMachineId);
        var snapshot = FindSnapshot(powerShellManager, vm.Name, snapshotId)
                       ?? throw new InvalidOperationException("Snapshot " + snapshotId + " of " + vm.Name + " not found");

        var command = new Command(cmdlet);
        command.Parameters.Add("VMSnapshot", snapshot);
        addParameters(command);
        powerShellManager.Execute(command);
        return JobHelper.CreateSuccessResult();
    }

    private static PSObject? FindSnapshot(PowerShellManager powerShellManager, string virtualMachineName, string snapshotId)
        => ExecuteForVm(powerShellManager, "Get-VMSnapshot", virtualMachineName)
            .FirstOrDefault(s => string.Equals(s.GetString("Id"), snapshotId, StringComparison.OrdinalIgnoreCase));
}
