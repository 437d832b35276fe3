/*
 * Manages storage pools, tiers, virtual disks, volumes and cluster resources by building
 * PowerShell storage and failover-cluster cmdlet commands, running them through inherited
 * execution helpers and turning the results into typed lists with ConvertToList. Tiered volumes
 * rely on a naming rule: a volume named N owns tiers named N-Performance and N-Capacity, and
 * GetVolumeStorageTiers, RenameVolume and ResizeStorageTiers all depend on it. CreateVolume and
 * GetClusterStoragePath open one runspace, use it for all of their work and close it in finally.
 * Only GetStoragePools and GetClusterGroups call SetRemoteServer before running their commands.
 */
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia;

/// <summary>Minimum supported operating system: Windows Server 2016</summary>
[SupportedOSPlatform("windows")]
public class ElraLia2016 : ElraLia2012
{
    /// <summary>
    /// Suffixes joined to a volume name with a hyphen to form its tier names, so volume "Vol1" has
    /// tiers "Vol1-Performance" and "Vol1-Capacity".
    /// </summary>
    public const string PERFORMANCE_TIER = "Performance";
    public const string CAPACITY_TIER = "Capacity";

    public override bool IsInstalled()
    {
        // No check is made here; this always reports true.
        return true;
    }

    public override void TestRemoteConnection(string remoteServer)
    {
        try
        {
            // The runspace is opened only to prove the connection works and is closed at once. A
            // failure is logged and rethrown with throw; so the caller still gets the original
            // exception and stack trace.
            Runspace runSpace = OpenRemoteRunspace(remoteServer);

            CloseRunspace(runSpace);
        }
        catch (Exception ex)
        {
            Log.WriteWarning("TestRemoteConnection error for '" + remoteServer + "'. Please skip it you don't use Storage Space Direct.", ex);
            throw;
        }
    }

    public override bool TestPoolName(string remoteServer, string poolName)
    {
        try
        {
            // A pool name counts as valid when Get-StoragePool filtered by that friendly name
            // returns at least one pool.
            return GetStoragePools(remoteServer, poolName).Any();
        }
        catch (Exception ex)
        {
            Log.WriteWarning("TestRemoteConnection error for '" + remoteServer + "'. Please skip it you don't use Storage Space Direct.", ex);
            throw;
        }
    }

    public override List<StoragePool> GetStoragePools(string remoteServer, string namePattern)
    {
        try
        {
            SetRemoteServer(remoteServer);
            var cmd = new Command("Get-StoragePool");

            // A null or empty pattern adds no filter, so every pool is returned.
            if (!string.IsNullOrEmpty(namePattern))
            {
                cmd.Parameters.Add("FriendlyName", namePattern);
            }

            return ExecuteCommand(cmd, null, true).ConvertToList<StoragePool>();
        }
        catch (Exception ex)
        {
            Log.WriteWarning("GetStoragePoolNames error. Please skip it you don't use Storage Space Direct.", ex);
            throw;
        }
    }

    public override List<StorageTier> GetStorageTiers()
    {
        var cmd = new Command("Get-StorageTier");

        return ExecuteCommand(cmd).ConvertToList<StorageTier>();
    }

    public override List<StorageTier> GetVolumeStorageTiers(string name)
    {
        var cmd = new Command("Get-StorageTier");
        cmd.Parameters.Add("FriendlyName", name + "-" + PERFORMANCE_TIER);
        var result = ExecuteCommand(cmd).ConvertToList<StorageTier>();

        // The performance tier must match exactly once. Zero or several matches throw before the
        // capacity tier is queried.
        if (result.Count != 1)
        {
            throw new Exception($"Can't find {name}-{PERFORMANCE_TIER} tier. Result count {result.Count}.");
        }

        cmd = new Command("Get-StorageTier");
        cmd.Parameters.Add("FriendlyName", name + "-" + CAPACITY_TIER);
        // The capacity result is appended, so the returned list holds the performance tier first
        // and the capacity tier second.
        result.AddRange(ExecuteCommand(cmd).ConvertToList<StorageTier>());

        // The performance query has already been checked to give exactly one item, so a total of 2
        // means the capacity query also matched exactly once.
        if (result.Count != 2)
        {
            throw new Exception($"Can't find {name}-{CAPACITY_TIER} tier. Result count {result.Count}.");
        }

        return result;
    }

    public override StorageTierSize GetStorageTierSize(string name)
    {
        var cmd = new Command("Get-StorageTierSupportedSize");
        cmd.Parameters.Add("FriendlyName", name);

        // Returns null when no supported-size record comes back.
        return ExecuteCommand(cmd, null, true).ConvertToList<StorageTierSize>().FirstOrDefault();
    }

    public override Volume[] GetVolume(string name = "*")
    {
        var cmd = new Command("Get-Volume");
        cmd.Parameters.Add("FriendlyName", name);

        return ExecuteCommand(cmd, null, true).ConvertToList<Volume>().ToArray();
    }

    public override void CreateVolume(string name, bool isCSV, string fileSystem, string storagePool, string size, string resiliencyOrTiers)
    {
        Runspace runSpace = OpenRunspace();

        try
        {
            // A cluster shared volume gets no drive letter, and any error it raises is thrown
            // rather than skipped.
            if (isCSV)
            {
                CreateVolumeInternal(name, fileSystem, storagePool, size, resiliencyOrTiers, null, false, runSpace);
                return;
            }

            // Each free letter is tried in turn; if every one returns false, an exception is
            // thrown and no volume is created.
            string[] driveLetters = GetFreeDriveLetters();

            // CreateVolumeInternal returns false only for the drive-letter error it recognises.
            // Any other error throws and ends the loop. An empty letter list goes straight to the
            // exception below.
            foreach (string driveLetter in driveLetters)
            {
                if (CreateVolumeInternal(name, fileSystem, storagePool, size, resiliencyOrTiers, driveLetter, true, runSpace))
                    return;
            }

            throw new Exception("Can't find a drive letter for Volume. Please remove unnecessary drives on server " + RemoteServer + ".");
        }
        finally
        {
            // Runs on every path, including the early returns, so the shared runspace is always
            // closed.
            CloseRunspace(runSpace);
        }
    }

    private bool CreateVolumeInternal(string name, string fileSystem, string storagePool, string size, string resiliencyOrTiers, string driveLetter, bool skipDriveLetterError, Runspace runSpace)
    {
        var cmd = new Command("New-Volume");
        cmd.Parameters.Add("FriendlyName", name);
        cmd.Parameters.Add("FileSystem", fileSystem);
        cmd.Parameters.Add("StoragePoolFriendlyName", storagePool);

        if (!string.IsNullOrEmpty(driveLetter))
        {
            cmd.Parameters.Add("AccessPath", driveLetter);
        }

        // A comma in size selects the tiered form. For example, size "100,200" with tiers
        // "Performance, Capacity" sends sizes [100, 200] and names ["Performance", "Capacity"].
        // Each size must parse as an unsigned integer in invariant culture, or a FormatException
        // is thrown before New-Volume runs.
        if (size.Contains(","))
        {
            // Mended: the lists went as one string each, which New-Volume took as one size (its commas read as digit
            // grouping) and one tier named "Performance,Capacity"; each tier is an item now.
            cmd.Parameters.Add("StorageTierSizes", size.Split(',').Select(s => ulong.Parse(s.Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToArray());
            cmd.Parameters.Add("StorageTierFriendlyNames", resiliencyOrTiers.Split(',', StringSplitOptions.TrimEntries));
        }
        else
        {
            // Without a comma, size is passed through as the original string and resiliencyOrTiers
            // is used as a single resiliency setting name.
            cmd.Parameters.Add("Size", size);
            cmd.Parameters.Add("ResiliencySettingName", resiliencyOrTiers);
        }

        object[] errors;
        ExecuteCommandReturnErrors(runSpace, cmd, out errors);

        if (!errors.Any()) return true;

        var errorRecords = errors.Cast<ErrorRecord>();

        // When trying drive letters, an error id starting with "StorageWMI 42002" makes the caller
        // move on to the next letter instead of failing.
        if (skipDriveLetterError)
        {
            if (errorRecords.Any(e => e.FullyQualifiedErrorId.StartsWith("StorageWMI 42002")))
            {
                return false;
            }
        }

        // All collected errors are joined into one message separated by "; ".
        string errorText = "CreateVolume error(s): " + String.Join("; ", errors);

        throw new Exception(errorText);
    }

    public override VirtualDisk GetVirtualDisk(string name)
    {
        var cmd = new Command("Get-VirtualDisk");
        cmd.Parameters.Add("FriendlyName", name);

        // SingleOrDefault gives null when there is no match and throws when more than one virtual
        // disk has the name.
        return ExecuteCommand(cmd, null, true).ConvertToList<VirtualDisk>().SingleOrDefault();
    }

    public override void RemoveVirtualDisk(string name)
    {
        var cmd = new Command("Remove-VirtualDisk");
        cmd.Parameters.Add("FriendlyName", name);
        ExecuteCommand(cmd);
    }

    public override void RenameVolume(string name, string newName)
    {
        string perfTier = name + "-" + PERFORMANCE_TIER;
        string capacityTier = name + "-" + CAPACITY_TIER;

        var tiers = GetStorageTiers();
        Command cmd;

        // Tier names are matched case-insensitively, and each tier is renamed only if it exists,
        // so a volume without tiers still gets renamed.
        if (tiers.Any(t => string.Equals(t.FriendlyName, perfTier, StringComparison.InvariantCultureIgnoreCase)))
        {
            cmd = new Command("Set-StorageTier");
            cmd.Parameters.Add("FriendlyName", perfTier);
            cmd.Parameters.Add("NewFriendlyName", newName + "-" + PERFORMANCE_TIER);
            ExecuteCommand(cmd);
        }

        if (tiers.Any(t => string.Equals(t.FriendlyName, capacityTier, StringComparison.InvariantCultureIgnoreCase)))
        {
            cmd = new Command("Set-StorageTier");
            cmd.Parameters.Add("FriendlyName", capacityTier);
            cmd.Parameters.Add("NewFriendlyName", newName + "-" + CAPACITY_TIER);
            ExecuteCommand(cmd);
        }

        // The virtual disk and the volume are renamed after their tiers. Both are then looked up
        // by the new name from here on.
        cmd = new Command("Set-VirtualDisk");
        cmd.Parameters.Add("FriendlyName", name);
        cmd.Parameters.Add("NewFriendlyName", newName);
        ExecuteCommand(cmd);

        cmd = new Command("Set-Volume");
        cmd.Parameters.Add("FriendlyName", name);
        cmd.Parameters.Add("NewFriendlyName", newName);
        ExecuteCommand(cmd);

        // Single throws unless exactly one volume has the new name.
        var vol = GetVolume(newName).Single();

        // The resource name is compared case-sensitively. The rename is done in script with both
        // names escaped for single-quoted PowerShell strings, and the new name uses the volume's
        // reported FriendlyName.
        if (GetClusterResources().Any(r => r.Name == GetVolumeResourceName(name)))
        {
            string oldResourceName = CodeGeneration.EscapeSingleQuotedStringContent(GetVolumeResourceName(name));
            string newResourceName = CodeGeneration.EscapeSingleQuotedStringContent(GetVolumeResourceName(vol.FriendlyName));
            string[] commands = { $"(Get-ClusterResource -Name '{oldResourceName}').Name = '{newResourceName}'" };
            ExecuteScript(commands);
        }
    }

    private string GetVolumeResourceName(string name)
    {
        // Builds the cluster resource name for a volume, e.g. "Vol1" becomes "Cluster Virtual Disk
        // (Vol1)".
        return $"Cluster Virtual Disk ({name})";
    }

    public override void ResizeStorageTiers(string name, long performanceSize, long capacitySize)
    {
        var cmd = new Command("Resize-StorageTier");
        cmd.Parameters.Add("FriendlyName", name + "-" + PERFORMANCE_TIER);
        cmd.Parameters.Add("Size", performanceSize);
        ExecuteCommand(cmd);

        cmd = new Command("Resize-StorageTier");
        cmd.Parameters.Add("FriendlyName", name + "-" + CAPACITY_TIER);
        cmd.Parameters.Add("Size", capacitySize);
        ExecuteCommand(cmd);

        // Each tier is resized first, and then the partition is grown to use the new space.
        AllocatePartition(name);
    }

    public override void ResizeVirtualDisk(string name, long size)
    {
        var cmd = new Command("Resize-VirtualDisk");
        cmd.Parameters.Add("FriendlyName", name);
        cmd.Parameters.Add("Size", size);
        ExecuteCommand(cmd);

        AllocatePartition(name);
    }

    private void AllocatePartition(string name)
    {
        // The virtual disk's UniqueId is embedded in the script so the partition lookup targets
        // that one disk.
        VirtualDisk vd = GetVirtualDisk(name);

        // Partition number 2 on the disk is resized to the largest size Get-PartitionSupportedSize
        // reports.
        string[] script = {
            $"$VirtualDisk = Get-VirtualDisk -UniqueId \"{vd.UniqueId}\"",
            "$Partition = $VirtualDisk | Get-Disk | Get-Partition | Where PartitionNumber -Eq 2",
            "$Partition | Resize-Partition -Size ($Partition | Get-PartitionSupportedSize).SizeMax",
        };
            
        ExecuteScript(script);
    }

    public override List<StoragePerformanceInfo> GetPerformanceInfo()
    {
        var cmd = new Command("Get-ClusterPerf");

        return ExecuteCommand(cmd).ConvertToList<StoragePerformanceInfo>();
    }

    public override bool IsFileServer(string remoteServer, string fileServer)
    {
        // Only the first group matching the name is checked. Having no group means false, and the
        // GroupType comparison is case-sensitive.
        var group = GetClusterGroups(remoteServer, fileServer).FirstOrDefault();

        if (group == null) return false;

        return group.GroupType == "FileServer";
    }

    private List<ClusterGroup> GetClusterGroups(string? remoteServer = null, string groupName = "*")
    {
        SetRemoteServer(remoteServer);

        var cmd = new Command("Get-ClusterGroup");
        cmd.Parameters.Add("Name", groupName);

        return ExecuteCommand(cmd, null, true).ConvertToList<ClusterGroup>();
    }

    public override List<ClusterResource> GetClusterResources(string resourceName = "*")
    {
        var cmd = new Command("Get-ClusterResource");
        cmd.Parameters.Add("Name", resourceName);

        return ExecuteCommand(cmd).ConvertToList<ClusterResource>();
    }

    public override void MoveResourceToFileServer(string resourceName, string fileServer)
    {
        var cmd = new Command("Move-ClusterResource");
        cmd.Parameters.Add("Name", resourceName);
        cmd.Parameters.Add("Group", fileServer);
        ExecuteCommand(cmd);
    }

    public override string GetClusterStoragePath()
    {
        Runspace runSpace = OpenRunspace();
        string? volLinkPath;

        try
        {
            PSObject? volLink = GetSmbShare("ClusterStorage$", runSpace);

            // A missing share or a missing Path property leaves volLinkPath null, and the fallback
            // below is used.
            volLinkPath = GetPSObjectProperty(volLink, "Path")?.ToString();
        }
        finally
        {
            CloseRunspace(runSpace);
        }

        // C:\ClusterStorage is the default when the share gives no path.
        if (string.IsNullOrEmpty(volLinkPath)) return @"C:\ClusterStorage";

        return volLinkPath;
    }

    public override bool IsClusterSharedVolume(string volumeName)
    {
        string clusterStoragePath = GetClusterStoragePath();

        // The volume counts as a cluster shared volume when a folder named after it exists under
        // the storage path, e.g. C:\ClusterStorage\Vol1.
        return DirectoryExists(Path.Combine(clusterStoragePath, volumeName));
    }
}
