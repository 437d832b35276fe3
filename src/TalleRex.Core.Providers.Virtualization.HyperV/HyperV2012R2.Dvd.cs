using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// The VM's DVD drive: ISO images by file path (Get-/Set-VMDvdDrive).
public partial class HyperV2012R2
{
    /// <summary>
    /// False: a Hyper-V host has no ISO library of its own; the DVD library is the package's
    /// folder of ISO files (the DVD library policy) and images are inserted by path. SCVMM's
    /// library answers true.
    /// </summary>
    public virtual bool IsExtendedDvdOperationsSupported() => false;

    /// <summary>
    /// The host's own ISO library: none on Hyper-V (see IsExtendedDvdOperationsSupported), so the
    /// list is empty; SCVMM lists its library's ISO images.
    /// </summary>
    public virtual LibraryItem[] GetLibraryIsoImages() => Array.Empty<LibraryItem>();

    /// <summary>The path of the ISO image in the VM's DVD drive; null when it is empty.</summary>
    public virtual string? GetInsertedDvd(string virtualMachineId, string virtualMachineName)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        var path = GetDvdDrive(powerShellManager, virtualMachineName).GetString("Path");
        return string.IsNullOrEmpty(path) ? null : path;
    }

    /// <summary>The ISO image in the VM's DVD drive as a library item (ID and path: its path).</summary>
    public virtual LibraryItem? GetInsertedDvdEx(string virtualMachineName)
    {
        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        return ToLibraryItem(GetDvdDrive(powerShellManager, virtualMachineName).GetString("Path"));
    }

    protected static LibraryItem? ToLibraryItem(string? isoPath) => string.IsNullOrEmpty(isoPath)
        ? null
        : new LibraryItem
        {
            Id = isoPath,
            Path = isoPath,
            Name = System.IO.Path.GetFileNameWithoutExtension(isoPath.Replace('\\', '/'))
        };

    /// <summary>Puts the ISO image at the path (as the host sees it) into the VM's DVD drive.</summary>
    public virtual JobResult InsertDvd(string virtualMachineId, string virtualMachineName, string isoPath)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        SetDvdPath(powerShellManager, virtualMachineName, isoPath);
        return JobHelper.CreateSuccessResult();
    }

    public virtual JobResult EjectDvd(string virtualMachineId, string virtualMachineName)
    {
        using var powerShellManager = GetPsManager(virtualMachineId);
        SetDvdPath(powerShellManager, virtualMachineName, null);
        return JobHelper.CreateSuccessResult();
    }

    private static void SetDvdPath(PowerShellManager powerShellManager, string virtualMachineName, string? isoPath)
    {
        var command = new Command("Set-VMDvdDrive");
        command.Parameters.Add("VMDvdDrive", GetDvdDrive(powerShellManager, virtualMachineName));
        command.Parameters.Add("Path", isoPath);
        powerShellManager.Execute(command);
    }

    private static PSObject GetDvdDrive(PowerShellManager powerShellManager, string virtualMachineName)
        => ExecuteForVm(powerShellManager, "Get-VMDvdDrive", virtualMachineName).FirstOrDefault()
           ?? throw new InvalidOperationException("Virtual machine " + virtualMachineName + " has no DVD drive");
}
