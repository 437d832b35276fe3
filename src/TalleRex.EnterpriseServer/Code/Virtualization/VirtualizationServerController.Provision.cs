using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using Os = TalleRex.EnterpriseServer.Code.OperatingSystems.OperatingSystemController;

namespace TalleRex.EnterpriseServer.Code.Virtualization;

/// <summary>
/// What a new machine gets beside its hardware: its system disk made from the OS template's file (the space owner's VPS
/// policy names the templates and their folder) in its own folder under the service's RootFolder, grown to the size asked
/// with its template's process volume; its network adapters on the switches that the service's settings name; then its
/// addresses, password and summary letter through the members that the machine's pages call.
/// </summary>
public partial class VirtualizationServerController
{
    public const string ErrorRootFolderMissing = "VPS_ROOT_FOLDER_NOT_CONFIGURED";
    public const string ErrorHddDecrease = "VPS_HDD_SIZE_DECREASE_NOT_ALLOWED";
    public const string QuotaPrivateAddresses = "VPS2016.PrivateIPAddressesNumber";

    private const long Gigabyte = 1024L * 1024 * 1024;

    /// <summary>The space owner's VPS policy (the administrator's, inherited).</summary>
    private UserSettings? VpsPolicy(int packageId)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        return owner == null ? null : _users?.GetUserSettings(owner.Value, UserSettings.VPS_POLICY);
    }

    /// <summary>The policy's OS template of that file; an empty one (volume 0, nothing provisioned) where the policy has none.</summary>
    private static LibraryItem OsTemplate(UserSettings? policy, string file) =>
        new ConfigFile(policy?[UserSettings.VPS_POLICY_OS_TEMPLATES]).LibraryItems
            .FirstOrDefault(t => string.Equals(t.Path, file, StringComparison.OrdinalIgnoreCase)) ?? new LibraryItem { Path = file };

    /// <summary>A name in a folder of the host, with the separator that the folder uses.</summary>
    private static string HostPath(string folder, string name) =>
        string.IsNullOrEmpty(folder) ? name : folder.TrimEnd('\\', '/') + (folder.Contains('/') && !folder.Contains('\\') ? "/" : "\\") + name;

    /// <summary>Whether the plan lets the space use that network (a quota it lacks allows it).</summary>
    private bool NetworkEnabled(int packageId, string quotaName) => _packages.GetPackageQuota(packageId, quotaName) is not { QuotaAllocatedValue: 0 };

    /// <summary>
    /// Copies the template's disk into <c>RootFolder\hostname\hostname.ext</c> (the policy's disk type) and grows it when
    /// the size asked is larger; gives the new disk's path.
    /// </summary>
    private static string MakeSystemDisk(VirtualizationServerProxy proxy, string server, Dictionary<string, string> settings,
        string hostname, LibraryItem template, UserSettings? policy, int hddGB)
    {
        var templatesPath = policy?[UserSettings.VPS_POLICY_OS_TEMPLATES_PATH];
        if (string.IsNullOrEmpty(templatesPath))
            templatesPath = settings.GetValueOrDefault("OsTemplatesPath") ?? "";
        var source = HostPath(templatesPath, template.Path);
        var disk = HostPath(HostPath(settings.GetValueOrDefault("RootFolder") ?? "", hostname), hostname + global::System.IO.Path.GetExtension(template.Path));
        var type = string.Equals(policy?[UserSettings.VPS_POLICY_VIRTUAL_DISK_TYPE], "fixed", StringComparison.OrdinalIgnoreCase)
            ? VirtualHardDiskType.Fixed : VirtualHardDiskType.Dynamic;
        proxy.ConvertVirtualHardDisk(server, source, disk, type);
        if ((long)hddGB * Gigabyte > (proxy.GetVirtualHardDiskInfo(server, disk)?.MaxInternalSize ?? 0))
            GrowDisk(proxy, server, disk, hddGB, template.ProcessVolume);
        return disk;
    }

    /// <summary>Grows the disk file, then, mounted on the host, the volume of that index on it to the new space.</summary>
    private static void GrowDisk(VirtualizationServerProxy proxy, string server, string disk, int hddGB, int processVolume)
    {
        proxy.ExpandVirtualHardDisk(server, disk, (ulong)hddGB);
        var mounted = proxy.MountVirtualHardDisk(server, disk);
        try
        {
            var volumes = mounted?.DiskVolumes ?? [];
            if (processVolume >= 0 && processVolume < volumes.Length)
                proxy.ExpandDiskVolume(server, mounted!.DiskAddress, volumes[processVolume]);
        }
        finally
        {
            proxy.UnmountVirtualHardDisk(server, disk);
        }
    }

    /// <summary>An adapter on the external switch and one on the management switch, where the service names them and the plan and the wizard let them be.</summary>
    private VirtualMachineNetworkAdapter[] NetworkAdapters(VirtualizationServerProxy proxy, string server, int packageId,
        Dictionary<string, string> settings, bool external, bool skipManagement)
    {
        var wanted = new List<(string Name, string SwitchId)>();
        if (external && NetworkEnabled(packageId, "VPS2016.ExternalNetworkEnabled"))
            wanted.Add(("External Network", settings.GetValueOrDefault("ExternalNetworkId") ?? ""));
        if (!skipManagement && NetworkEnabled(packageId, "VPS2016.ManagementNetworkEnabled"))
            wanted.Add(("Management Network", settings.GetValueOrDefault("ManagementNetworkId") ?? ""));
        wanted.RemoveAll(w => string.IsNullOrEmpty(w.SwitchId) || w.SwitchId == "-1");
        if (wanted.Count == 0)
            return [];
        var switches = proxy.GetSwitches(server) ?? [];
        return wanted.Select(w => new VirtualMachineNetworkAdapter
        {
            Name = w.Name,
            SwitchName = switches.FirstOrDefault(s => string.Equals(s.SwitchId, w.SwitchId, StringComparison.OrdinalIgnoreCase))?.Name
                ?? throw new InvalidOperationException($"The host has no switch {w.SwitchId}."),
        }).ToArray();
    }

    /// <summary>The wizard's addresses, the password where the template provisions it and the summary letter, on the recorded machine; the first failure.</summary>
    private ResultObject ProvisionMachine(int itemId, LibraryItem template, string password, string summaryLetterEmail,
        bool external, bool randomExternal, int externalNumber, int[] externalAddresses,
        bool @private, bool randomPrivate, int privateNumber, string[] privateAddresses)
    {
        var steps = new List<Func<ResultObject>>();
        if (external)
            steps.Add(() => AddVirtualMachineExternalIPAddresses(itemId, randomExternal, externalNumber, externalAddresses));
        if (@private)
            steps.Add(() => AddVirtualMachinePrivateIPAddresses(itemId, randomPrivate, privateNumber, privateAddresses));
        if (template.ProvisionAdministratorPassword)
            steps.Add(() => ChangeAdministratorPassword(itemId, password));
        if (!string.IsNullOrWhiteSpace(summaryLetterEmail))
            steps.Add(() => SendVirtualMachineSummaryLetter(itemId, summaryLetterEmail, null!));
        return steps.Select(s => s()).FirstOrDefault(r => !r.IsSuccess) ?? new ResultObject { IsSuccess = true };
    }

    /// <summary>Refuses a smaller disk; grows the machine's disk file and its template's volume to a larger one.</summary>
    private ResultObject ResizeMachineDisk(int itemId, int serviceId, int packageId, int hddGB)
    {
        var p = SpaceItems.Properties(_db, itemId);
        var recorded = Int(p, nameof(VirtualMachine.HddSize));
        if (hddGB < recorded)
            return Fail<ResultObject>(ErrorHddDecrease);
        if (hddGB == recorded)
            return new ResultObject { IsSuccess = true };
        var proxy = Proxy(serviceId);
        var template = OsTemplate(VpsPolicy(packageId), p.GetValueOrDefault(nameof(VirtualMachine.OperatingSystemTemplate)) ?? "");
        return Try(() =>
        {
            var disk = proxy.GetVirtualMachineEx(p.GetValueOrDefault(VmIdProperty) ?? "", VMInfoMode.WithDisks | VMInfoMode.WithHeartbeat)?.VirtualHardDrivePath;
            if (!string.IsNullOrEmpty(disk))
                GrowDisk(proxy, p.GetValueOrDefault("Server") ?? "", disk, hddGB, template.ProcessVolume);
        });
    }
}
