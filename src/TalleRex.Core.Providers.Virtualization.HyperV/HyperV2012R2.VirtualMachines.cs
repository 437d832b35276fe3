using System.Collections;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// The rest of the virtual machine members: host cores, metering, MAC address, thumbnail, jobs,
// deletion with disks and export.
public partial class HyperV2012R2
{
    /// <summary>The host's logical processors (Get-VMHost).</summary>
    public virtual int GetProcessorCoresNumber(string server)
    {
        using var powerShellManager = GetPsManagerByServer(server);
        var host = powerShellManager.Execute(new Command("Get-VMHost"), true).FirstOrDefault()
                   ?? throw new InvalidOperationException("Hyper-V host " + server + " not found");
        return (int)host.GetInt("LogicalProcessorCount");
    }

    /// <summary>
    /// The counter from the VM's resource metering (Measure-VM), as one value taken now. Metering
    /// is switched on for a VM that doesn't have it yet, so its first report starts from zero.
    /// </summary>
    public virtual PerformanceMetric[] GetPerformanceMetrics(string virtualMachineId, PerformanceMetricCounter counter)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        var rawVm = GetRawVm(powerShellManager, virtualMachineId)
                    ?? throw new InvalidOperationException("Virtual machine " + virtualMachineId + " not found");
        var name = rawVm.GetString("Name")!;

        if (!rawVm.GetBool("ResourceMeteringEnabled"))
            ExecuteForVm(powerShellManager, "Enable-VMResourceMetering", name);

        // Measure-VM names the machine by -VMName (not -Name, as the other *-VM cmdlets do).
        var measure = new Command("Measure-VM");
        measure.Parameters.Add("VMName", name);
        var report = powerShellManager.Execute(measure, true).FirstOrDefault();
        if (report == null)
            return Array.Empty<PerformanceMetric>();
        return new[] { new PerformanceMetric { Date = DateTime.UtcNow, Value = ReadMeteringValue(report, counter) } };
    }

    /// <summary>
    /// The counter's value in a Measure-VM report: average CPU (MHz) and memory (MB), the disk
    /// data read/written and allocated (MB), the network traffic of one direction (MB).
    /// </summary>
    protected static decimal ReadMeteringValue(PSObject report, PerformanceMetricCounter counter)
    {
        decimal Traffic(string direction) =>
            (report.GetProperty("NetworkMeteredTrafficReport") as IEnumerable)?.Cast<object>()
                .Select(AsPsObject)
                .Where(t => string.Equals(t.GetString("Direction"), direction, StringComparison.OrdinalIgnoreCase))
                .Sum(t => (decimal)t.GetInt("TotalTraffic")) ?? 0;

        return counter switch
        {
            PerformanceMetricCounter.ProcessorTime => report.GetInt("AvgCPU"),
            PerformanceMetricCounter.MemoryUsage => report.GetInt("AvgRAM"),
            PerformanceMetricCounter.DiskRead => report.GetInt("AggregatedDiskDataRead"),
            PerformanceMetricCounter.DiskWrite => report.GetInt("AggregatedDiskDataWritten"),
            PerformanceMetricCounter.DiskUsage => report.GetInt("TotalDisk"),
            PerformanceMetricCounter.NetworkIn => Traffic("Inbound"),
            PerformanceMetricCounter.NetworkOut => Traffic("Outbound"),
            _ => throw new ArgumentOutOfRangeException(nameof(counter), counter, null)
        };
    }

    /// <summary>Gives the adapter a static MAC address; an empty one makes it dynamic again.</summary>
    public virtual void UpdateMacAddress(string virtualMachineId, string adapter, string mac)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = VmCommand("Set-VMNetworkAdapter", vm.Name);
        command.Parameters.Add("Name", adapter);
        if (string.IsNullOrEmpty(mac))
            command.Parameters.Add("DynamicMacAddress");
        else
            command.Parameters.Add("StaticMacAddress", mac.Replace("-", string.Empty).Replace(":", string.Empty));

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
    }

    /// <summary>The VM's screen as a PNG image; null when the VM shows none (it is off).</summary>
    public virtual byte[]? GetVirtualMachineThumbnailImage(string virtualMachineId, ThumbnailSize size)
        => GetThumbnailImage(virtualMachineId, virtualMachineId, size);

    /// <summary>
    /// Msvm_VirtualSystemManagementService.GetVirtualSystemThumbnailImage for the settings whose
    /// InstanceID is "Microsoft:" + settingsId (the VM's own, or one of its snapshots').
    /// </summary>
    protected byte[]? GetThumbnailImage(string virtualMachineId, string settingsId, ThumbnailSize size)
    {
        var (width, height) = ThumbnailImage.GetSize(size);
        using var powerShellManager = GetPsManager(virtualMachineId);
        var settings = WmiHelper.GetInstances(powerShellManager, "Msvm_VirtualSystemSettingData",
                           "InstanceID=" + WmiHelper.WqlLiteral("Microsoft:" + settingsId)).FirstOrDefault()
                       ?? throw new InvalidOperationException("Settings " + settingsId + " of virtual machine " + virtualMachineId + " not found");

        var result = WmiHelper.InvokeManagementService(powerShellManager, "GetVirtualSystemThumbnailImage", new Hashtable
        {
            ["TargetSystem"] = settings.BaseObject,
            ["WidthPixels"] = (ushort)width,
            ["HeightPixels"] = (ushort)height
        });
        return result.GetProperty("ImageData") is byte[] { Length: > 0 } data
            ? ThumbnailImage.Rgb565ToPng(data, width, height)
            : null;
    }

    /// <summary>The jobs that act on the VM now (Msvm_ConcreteJob through Msvm_AffectedJobElement).</summary>
    public virtual ConcreteJob[] GetVirtualMachineJobs(string virtualMachineId)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        var computerSystem = WmiHelper.GetComputerSystem(powerShellManager, virtualMachineId);

        var command = new Command("Get-CimAssociatedInstance");
        command.Parameters.Add("InputObject", computerSystem.BaseObject);
        command.Parameters.Add("Association", "Msvm_AffectedJobElement");
        command.Parameters.Add("ResultClassName", "Msvm_ConcreteJob");
        return powerShellManager.Execute(command).Select(WmiHelper.ToJob).ToArray();
    }

    /// <summary>Removes the VM and then deletes its virtual hard disk files.</summary>
    public virtual JobResult DeleteVirtualMachineEx(string virtualMachineId)
    {
        var vm = GetVirtualMachineEx(virtualMachineId, VMInfoMode.WithDisks | VMInfoMode.WithHeartbeat);
        var server = GetVmServer(virtualMachineId);

        var result = DeleteVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManagerByServer(server);
        foreach (var disk in vm.Disks ?? Array.Empty<VirtualHardDiskInfo>())
        {
            if (!string.IsNullOrEmpty(disk.Path))
                FileSystemHelper.DeleteFile(powerShellManager, FileSystemHelper.ConvertPathToUnc(server, disk.Path));
        }
        return result;
    }

    /// <summary>Export-VM into the folder (Hyper-V adds a subfolder named after the VM).</summary>
    public virtual JobResult ExportVirtualMachine(string virtualMachineId, string exportPath)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = VmCommand("Export-VM", vm.Name);
        command.Parameters.Add("Path", exportPath);

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }
}
