using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Core.Providers.Virtualization.HyperV.Models;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// Virtual hard disks (Get-/Mount-/Dismount-/Resize-/Convert-VHD), the volumes of a mounted disk,
// and files on the host.
public partial class HyperV2012R2
{
    private const long Gigabyte = 1024L * 1024 * 1024;

    /// <summary>
    /// A session that runs on the host itself (over WinRM when it is another computer), for the
    /// storage cmdlets, which take no -ComputerName.
    /// </summary>
    protected virtual PowerShellManager GetHostPsManager(string? server)
        => new PowerShellManager(null, server, null, remoteRunspace: true);

    public virtual VirtualHardDiskInfo GetVirtualHardDiskInfo(string server, string vhdPath)
    {
        using var powerShellManager = GetPsManagerByServer(server);
        var vhd = GetVhd(powerShellManager, vhdPath);
        var path = vhd.GetString("Path") ?? vhdPath;
        return new VirtualHardDiskInfo
        {
            Name = System.IO.Path.GetFileName(path.Replace('\\', '/')),
            Path = path,
            MaxInternalSize = vhd.GetInt("Size")
        };
    }

    /// <summary>
    /// Mounts the disk file on the host, brings the disk online and writable, and reports its
    /// number, its address (the disk's Location, the file) and the drive letters of its volumes.
    /// </summary>
    public virtual MountedDiskInfo MountVirtualHardDisk(string server, string vhdPath)
    {
        using var powerShellManager = GetHostPsManager(server);
        var mount = new Command("Mount-VHD");
        mount.Parameters.Add("Path", vhdPath);
        mount.Parameters.Add("Passthru");
        var mounted = powerShellManager.Execute(mount).FirstOrDefault()
                      ?? throw new InvalidOperationException("Disk " + vhdPath + " was not mounted");
        var diskNumber = (int)mounted.GetInt("DiskNumber");

        var disk = GetPhysicalDisk(powerShellManager, diskNumber);
        if (disk.IsOffline || disk.IsReadonly)
        {
            var online = new Command("Set-Disk");
            online.Parameters.Add("Number", diskNumber);
            online.Parameters.Add("IsOffline", false);
            powerShellManager.Execute(online);

            var writable = new Command("Set-Disk");
            writable.Parameters.Add("Number", diskNumber);
            writable.Parameters.Add("IsReadOnly", false);
            powerShellManager.Execute(writable);
        }

        return new MountedDiskInfo
        {
            DiskNumber = diskNumber,
            DiskAddress = disk.Location!,
            DiskVolumes = GetPartitions(powerShellManager, diskNumber)
                .Select(p => p.GetString("DriveLetter"))
                .Where(IsDriveLetter)
                .Select(l => l!)
                .ToArray()
        };
    }

    public virtual ReturnCode UnmountVirtualHardDisk(string server, string vhdPath)
    {
        var command = new Command("Dismount-VHD");
        command.Parameters.Add("Path", vhdPath);
        using var powerShellManager = GetPsManagerByServer(server);
        powerShellManager.Execute(command, true);
        return ReturnCode.OK;
    }

    /// <summary>Resize-VHD to the new size in gigabytes (the volume inside keeps its size).</summary>
    public virtual JobResult ExpandVirtualHardDisk(string server, string vhdPath, ulong sizeGB)
    {
        var command = new Command("Resize-VHD");
        command.Parameters.Add("Path", vhdPath);
        command.Parameters.Add("SizeBytes", sizeGB * Gigabyte);
        using var powerShellManager = GetPsManagerByServer(server);
        powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }

    /// <summary>Convert-VHD into a new file of the type (the format follows the destination's extension).</summary>
    public virtual JobResult ConvertVirtualHardDisk(string server, string sourcePath, string destinationPath,
        VirtualHardDiskType diskType)
    {
        var command = new Command("Convert-VHD");
        command.Parameters.Add("Path", sourcePath);
        command.Parameters.Add("DestinationPath", destinationPath);
        command.Parameters.Add("VHDType", diskType.ToString());
        using var powerShellManager = GetPsManagerByServer(server);
        powerShellManager.Execute(command, true);
        return JobHelper.CreateSuccessResult();
    }

    /// <summary>
    /// Grows the volume (its drive letter) of the mounted disk at the address to all the space
    /// the disk has.
    /// </summary>
    public virtual void ExpandDiskVolume(string server, string diskAddress, string volumeName)
    {
        using var powerShellManager = GetHostPsManager(server);
        var disk = powerShellManager.Execute(new Command("Get-Disk"))
                       .FirstOrDefault(d => string.Equals(d.GetString("Location"), diskAddress, StringComparison.OrdinalIgnoreCase))
                   ?? throw new InvalidOperationException("Disk " + diskAddress + " not found");
        var diskNumber = (int)disk.GetInt("Number");

        var letter = volumeName.TrimEnd(':', '\\');
        var partition = GetPartitions(powerShellManager, diskNumber)
                            .FirstOrDefault(p => string.Equals(p.GetString("DriveLetter"), letter, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException("Volume " + volumeName + " not found on disk " + diskAddress);
        var partitionNumber = (int)partition.GetInt("PartitionNumber");

        var supported = new Command("Get-PartitionSupportedSize");
        supported.Parameters.Add("DiskNumber", diskNumber);
        supported.Parameters.Add("PartitionNumber", partitionNumber);
        var sizeMax = powerShellManager.Execute(supported).Single().GetInt("SizeMax");

        var resize = new Command("Resize-Partition");
        resize.Parameters.Add("DiskNumber", diskNumber);
        resize.Parameters.Add("PartitionNumber", partitionNumber);
        resize.Parameters.Add("Size", sizeMax);
        powerShellManager.Execute(resize);
    }

    public virtual void DeleteRemoteFile(string server, string path)
    {
        using var powerShellManager = GetPsManagerByServer(server);
        FileSystemHelper.DeleteFile(powerShellManager, FileSystemHelper.ConvertPathToUnc(server, path));
    }

    /// <summary>Reads a text file of the host through its administrative share (the path itself on this machine).</summary>
    public virtual string ReadRemoteFile(string server, string path)
        => File.ReadAllText(FileSystemHelper.ConvertPathToUnc(server, path));

    public virtual void WriteRemoteFile(string server, string path, string content)
        => File.WriteAllText(FileSystemHelper.ConvertPathToUnc(server, path), content);

    private static PSObject GetVhd(PowerShellManager powerShellManager, string vhdPath)
    {
        var command = new Command("Get-VHD");
        command.Parameters.Add("Path", vhdPath);
        return powerShellManager.Execute(command, true).FirstOrDefault()
               ?? throw new InvalidOperationException("Virtual hard disk " + vhdPath + " not found");
    }

    private static PhysicalDisk GetPhysicalDisk(PowerShellManager powerShellManager, int diskNumber)
    {
        var command = new Command("Get-Disk");
        command.Parameters.Add("Number", diskNumber);
        var disk = powerShellManager.Execute(command).Single();
        return new PhysicalDisk
        {
            Location = disk.GetString("Location"),
            IsOffline = disk.GetBool("IsOffline"),
            IsReadonly = disk.GetBool("IsReadOnly")
        };
    }

    private static System.Collections.ObjectModel.Collection<PSObject> GetPartitions(PowerShellManager powerShellManager,
        int diskNumber)
    {
        var command = new Command("Get-Partition");
        command.Parameters.Add("DiskNumber", diskNumber);
        return powerShellManager.Execute(command);
    }

    /// <summary>A partition without a drive letter reports the NUL character (or nothing).</summary>
    private static bool IsDriveLetter(string? letter) => letter is { Length: 1 } && char.IsLetter(letter[0]);
}
