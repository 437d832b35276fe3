using System.Collections;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// The members that SCVMM fills with its own objects (HyperVSCVMM overrides them), here with their
// plain Hyper-V counterparts: availability sets are the failover cluster's anti-affinity class
// names, a customer's virtual network is a private switch named after the customer, and a host
// without VMM has no VMM templates or port profiles.
public partial class HyperV2012R2
{
    /// <summary>Whether the server answers as a Hyper-V host (Get-VMHost), the management server here.</summary>
    public virtual bool ConnectToScvmmServer(string server)
    {
        using var powerShellManager = GetPsManagerByServer(server);
        return powerShellManager.Execute(new Command("Get-VMHost"), true).Count > 0;
    }

    /// <summary>
    /// The cluster the VMs run in (the Cluster setting, else the host's own): null when the
    /// service is not HighlyAvailable, a standalone host with no cluster groups.
    /// </summary>
    private string? AvailabilityCluster => ProviderSettings.GetBool("HighlyAvailable")
        ? (string.IsNullOrEmpty(ProviderSettings["Cluster"]) ? ServerNameSettings ?? string.Empty : ProviderSettings["Cluster"])
        : null;

    /// <summary>Every anti-affinity class name in the cluster's groups (none on a standalone host).</summary>
    public virtual string[] GetAvailabilitySets()
    {
        var cluster = AvailabilityCluster;
        if (cluster == null)
            return Array.Empty<string>();

        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        return powerShellManager.Execute(ClusterGroupCommand(cluster, null))
            .SelectMany(ReadAntiAffinityClassNames)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
    }

    /// <summary>The anti-affinity class names of the VM's cluster group (none on a standalone host).</summary>
    public virtual string[]? GetVmAvailabilitySets(string virtualMachineName)
    {
        var cluster = AvailabilityCluster;
        if (cluster == null)
            return Array.Empty<string>();

        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        var group = powerShellManager.Execute(ClusterGroupCommand(cluster, virtualMachineName)).FirstOrDefault();
        return group == null ? Array.Empty<string>() : ReadAntiAffinityClassNames(group).ToArray();
    }

    /// <summary>
    /// Replaces the anti-affinity class names of the VM's cluster group, so the cluster keeps it
    /// off the nodes of VMs in the same sets. A standalone host can only take an empty list.
    /// </summary>
    public virtual void SetAvailabilitySet(string virtualMachineName, string[] sets)
    {
        var cluster = AvailabilityCluster;
        if (cluster == null)
        {
            if (sets.Length == 0)
                return;
            throw new InvalidOperationException("Availability sets need a failover cluster: the service is not HighlyAvailable");
        }

        var command = new Command(
            "param($Cluster, $Name, $Sets) " +
            "$names = New-Object System.Collections.Specialized.StringCollection; " +
            "if ($Sets) { $names.AddRange([string[]]$Sets) }; " +
            "(Get-ClusterGroup -Cluster $Cluster -Name $Name).AntiAffinityClassNames = $names", isScript: true);
        command.Parameters.Add("Cluster", cluster);
        command.Parameters.Add("Name", virtualMachineName);
        command.Parameters.Add("Sets", sets);

        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        powerShellManager.Execute(command);
    }

    private static Command ClusterGroupCommand(string cluster, string? name)
    {
        var command = new Command("Get-ClusterGroup");
        command.Parameters.Add("Cluster", cluster);
        if (name != null)
            command.Parameters.Add("Name", name);
        return command;
    }

    private static IEnumerable<string> ReadAntiAffinityClassNames(PSObject group)
        => (group.GetProperty("AntiAffinityClassNames") as IEnumerable)?.Cast<object>()
               .Select(n => n.ToString()!)
               .Where(n => n.Length > 0)
           ?? Enumerable.Empty<string>();

    /// <summary>
    /// Gives the customer a virtual network on every host: a private switch named after the
    /// customer. A private switch carries no one else's traffic, so the subnets' VLANs (by which
    /// VMM keeps customers apart on a shared logical network) are not set on it.
    /// </summary>
    public virtual void SetCustomerSubnets(string customer, SubnetVlan[] subnets)
    {
        HyperVLog.LogInfo("Virtual network " + customer + ": " + string.Join(", ", subnets.Select(s => s.Subnet + " VLAN " + s.Vlan)));
        foreach (var server in GetAllServers())
        {
            var name = server ?? string.Empty;
            if (!GetSwitches(name, "Private").Any(s => string.Equals(s.Name, customer, StringComparison.OrdinalIgnoreCase)))
                CreateSwitch(name, customer);
        }
    }

    /// <summary>Connects the VM's network adapters to the customer's private switch.</summary>
    public virtual void SetVirtualNetwork(string customer, string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = VmCommand("Connect-VMNetworkAdapter", vm.Name);
        command.Parameters.Add("SwitchName", customer);

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
    }

    /// <summary>The customers' virtual networks: the private switches of the hosts (without VLAN subnets).</summary>
    public virtual VirtualNetworkSubnets[] GetVirtualNetworkSubnets()
        => GetAllServers()
            .SelectMany(server => GetSwitches(server ?? string.Empty, "Private"))
            .Select(s => s.Name)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(name => new VirtualNetworkSubnets { Name = name, Subnets = Array.Empty<SubnetVlan>() })
            .ToArray();

    /// <summary>The customer's virtual network; null when no host has it.</summary>
    public virtual VirtualNetworkSubnets? GetVirtualNetworkSubnetsByName(string name)
        => GetVirtualNetworkSubnets().FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>Port profiles are VMM's (its uplink port profiles): a Hyper-V host has none.</summary>
    public virtual PortProfile[] GetPortProfiles() => Array.Empty<PortProfile>();

    /// <summary>VM templates are VMM library objects: a Hyper-V host has none (its VMs start from disk images).</summary>
    public virtual ScvmmVmTemplate[] GetScvmmTemplates() => Array.Empty<ScvmmVmTemplate>();
}
