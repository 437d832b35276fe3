using System.Collections;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// Hyper-V Replica: the replica server's settings (Set-/Get-VMReplicationServer) and the VMs'
// replication (Enable-/Set-/Get-/Remove-/Measure-/Suspend-/Resume-VMReplication, ...). With a
// certificate thumbprint the servers talk HTTPS on 443 with certificate authentication, without
// one HTTP on 80 with Kerberos.
public partial class HyperV2012R2
{
    private const int CertificatePort = 443;
    private const int KerberosPort = 80;

    /// <summary>The computer certificates (with a private key) that can authenticate replication.</summary>
    public virtual CertificateInfo[] GetCertificates(string remoteServer)
    {
        var command = new Command("Get-ChildItem");
        command.Parameters.Add("Path", @"Cert:\LocalMachine\My");

        using var powerShellManager = GetHostPsManager(remoteServer);
        return powerShellManager.Execute(command)
            .Where(c => c.GetBool("HasPrivateKey"))
            .Select(c => new CertificateInfo
            {
                Thumbprint = c.GetString("Thumbprint"),
                Title = string.IsNullOrEmpty(c.GetString("FriendlyName")) ? c.GetString("Subject") : c.GetString("FriendlyName")
            })
            .ToArray();
    }

    /// <summary>Makes the server a replica server that takes VMs from any primary, storing them at the path.</summary>
    public virtual void SetReplicaServer(string remoteServer, string thumbprint, string storagePath)
    {
        using var powerShellManager = GetPsManagerByServer(remoteServer);
        powerShellManager.Execute(BuildReplicaServerCommand(thumbprint, storagePath), true);
    }

    protected static Command BuildReplicaServerCommand(string? thumbprint, string storagePath)
    {
        var command = new Command("Set-VMReplicationServer");
        command.Parameters.Add("ReplicationEnabled", true);
        if (string.IsNullOrEmpty(thumbprint))
        {
            command.Parameters.Add("AllowedAuthenticationType", "Kerberos");
            command.Parameters.Add("KerberosAuthenticationPort", KerberosPort);
        }
        else
        {
            command.Parameters.Add("AllowedAuthenticationType", "Certificate");
            command.Parameters.Add("CertificateAuthenticationPort", CertificatePort);
            command.Parameters.Add("CertificateThumbprint", thumbprint);
        }
        command.Parameters.Add("ReplicationAllowedFromAnyServer", true);
        command.Parameters.Add("DefaultStorageLocation", storagePath);
        command.Parameters.Add("Force");
        return command;
    }

    public virtual void UnsetReplicaServer(string remoteServer)
    {
        var command = new Command("Set-VMReplicationServer");
        command.Parameters.Add("ReplicationEnabled", false);
        command.Parameters.Add("Force");
        using var powerShellManager = GetPsManagerByServer(remoteServer);
        powerShellManager.Execute(command, true);
    }

    public virtual ReplicationServerInfo GetReplicaServer(string remoteServer)
    {
        using var powerShellManager = GetPsManagerByServer(remoteServer);
        var server = powerShellManager.Execute(new Command("Get-VMReplicationServer"), true).FirstOrDefault();
        // A host that takes no replicas is no replica server.
        if (server?.GetBool("RepEnabled") != true)
            return null;
        return new ReplicationServerInfo { Enabled = true, ComputerName = server.GetString("ComputerName") ?? remoteServer };
    }

    public virtual void EnableVmReplication(string virtualMachineId, string replicaServer, VmReplication replication)
        => RunReplicationCommand(virtualMachineId, "Enable-VMReplication", replicaServer, replication);

    public virtual void SetVmReplication(string virtualMachineId, string replicaServer, VmReplication replication)
        => RunReplicationCommand(virtualMachineId, "Set-VMReplication", replicaServer, replication);

    private void RunReplicationCommand(string virtualMachineId, string cmdlet, string replicaServer, VmReplication replication)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        var command = BuildReplicationCommand(cmdlet, vm.Name, replicaServer, replication);

        using var powerShellManager = GetPsManager(virtualMachineId);
        if (replication.VhdToReplicate is { Length: > 0 } paths)
        {
            var disks = ExecuteForVm(powerShellManager, "Get-VMHardDiskDrive", vm.Name)
                .Where(d => paths.Contains(d.GetString("Path"), StringComparer.OrdinalIgnoreCase))
                .ToArray();
            command.Parameters.Add("ReplicatedDisks", disks);
        }
        powerShellManager.Execute(command, true);
    }

    /// <summary>
    /// Enable-/Set-VMReplication for the settings: the frequency in seconds, the additional
    /// recovery points, and the hours between application-consistent (VSS) points when there are
    /// recovery points to keep them in.
    /// </summary>
    protected static Command BuildReplicationCommand(string cmdlet, string virtualMachineName, string replicaServer,
        VmReplication replication)
    {
        var command = VmCommand(cmdlet, virtualMachineName);
        command.Parameters.Add("ReplicaServerName", replicaServer);
        AddAuthentication(command, replication.Thumbprint);
        command.Parameters.Add("ReplicationFrequencySec", (int)replication.ReplicaFrequency);
        command.Parameters.Add("RecoveryHistory", replication.AdditionalRecoveryPoints);
        if (replication.AdditionalRecoveryPoints > 0 && replication.VSSSnapshotFrequencyHour > 0)
            command.Parameters.Add("VSSSnapshotFrequencyHour", replication.VSSSnapshotFrequencyHour);
        return command;
    }

    private static void AddAuthentication(Command command, string? thumbprint)
    {
        if (string.IsNullOrEmpty(thumbprint))
        {
            command.Parameters.Add("ReplicaServerPort", KerberosPort);
            command.Parameters.Add("AuthenticationType", "Kerberos");
        }
        else
        {
            command.Parameters.Add("ReplicaServerPort", CertificatePort);
            command.Parameters.Add("AuthenticationType", "Certificate");
            command.Parameters.Add("CertificateThumbprint", thumbprint);
        }
    }

    /// <summary>Test-VMReplicationConnection from the VM's host to the replica server.</summary>
    public virtual void TestReplicationServer(string virtualMachineId, string replicaServer, string localThumbprint)
    {
        var command = new Command("Test-VMReplicationConnection");
        command.Parameters.Add("ReplicaServerName", replicaServer);
        AddAuthentication(command, localThumbprint);

        using var powerShellManager = GetPsManager(virtualMachineId);
        powerShellManager.Execute(command, true);
    }

    public virtual void StartInitialReplication(string virtualMachineId) => RunForVm(virtualMachineId, "Start-VMInitialReplication");

    public virtual void DisableVmReplication(string virtualMachineId) => RunForVm(virtualMachineId, "Remove-VMReplication");

    public virtual void PauseReplication(string virtualMachineId) => RunForVm(virtualMachineId, "Suspend-VMReplication");

    public virtual void ResumeReplication(string virtualMachineId) => RunForVm(virtualMachineId, "Resume-VMReplication");

    /// <summary>The VM's replication settings; null for a VM that isn't replicated.</summary>
    public virtual VmReplication? GetReplication(string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        // Hyper-V reports a VM that isn't replicated as Disabled (its Get-VMReplication then fails): not replicated either.
        if (vm.ReplicationState is ReplicationState.NotReplicated or ReplicationState.Disabled)
            return null;

        using var powerShellManager = GetPsManager(virtualMachineId);
        var raw = ExecuteForVm(powerShellManager, "Get-VMReplication", vm.Name).FirstOrDefault();
        if (raw == null)
            return null;
        return new VmReplication
        {
            Thumbprint = raw.GetString("CertificateThumbprint"),
            ReplicaFrequency = (ReplicaFrequency)raw.GetInt("FrequencySec"),
            AdditionalRecoveryPoints = (int)raw.GetInt("RecoveryHistory"),
            VSSSnapshotFrequencyHour = (int)raw.GetInt("VSSSnapshotFrequencyHour"),
            VhdToReplicate = (raw.GetProperty("ReplicatedDisks") as IEnumerable)?.Cast<object>()
                .Select(d => AsPsObject(d).GetString("Path")!).ToArray() ?? Array.Empty<string>()
        };
    }

    /// <summary>The VM's replication statistics (Measure-VMReplication); null for a VM that isn't replicated.</summary>
    public virtual ReplicationDetailInfo? GetReplicationInfo(string virtualMachineId)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        // Hyper-V reports a VM that isn't replicated as Disabled (its Get-VMReplication then fails): not replicated either.
        if (vm.ReplicationState is ReplicationState.NotReplicated or ReplicationState.Disabled)
            return null;

        using var powerShellManager = GetPsManager(virtualMachineId);
        var raw = ExecuteForVm(powerShellManager, "Measure-VMReplication", vm.Name).FirstOrDefault();
        return raw == null ? null : CreateReplicationInfoFromPsObject(raw);
    }

    /// <summary>
    /// Maps Measure-VMReplication: Hyper-V's Critical health is Error, sizes (bytes) are shown in
    /// megabytes.
    /// </summary>
    protected static ReplicationDetailInfo CreateReplicationInfoFromPsObject(PSObject raw)
    {
        var health = raw.GetString("ReplicationHealth");
        return new ReplicationDetailInfo
        {
            PrimaryServerName = raw.GetString("PrimaryServerName"),
            ReplicaServerName = raw.GetString("CurrentReplicaServerName"),
            LastSynhronizedAt = raw.GetProperty<DateTime>("LastReplicationTime"),
            Health = string.Equals(health, "Critical", StringComparison.OrdinalIgnoreCase)
                ? ReplicationHealth.Error
                : Enum.TryParse(health, true, out ReplicationHealth h) ? h : ReplicationHealth.Normal,
            HealthDetails = JoinValues(raw.GetProperty("ReplicationHealthDetails")),
            State = Enum.TryParse(raw.GetString("ReplicationState"), true, out ReplicationState state) ? state : ReplicationState.NotReplicated,
            Mode = Enum.TryParse(raw.GetString("ReplicationMode"), true, out VmReplicationMode mode) ? mode : VmReplicationMode.None,
            FromTime = raw.GetProperty<DateTime>("MonitoringStartTime"),
            ToTime = raw.GetProperty<DateTime>("MonitoringEndTime"),
            AverageSize = Megabytes(raw.GetInt("AverageReplicationSize")),
            MaximumSize = Megabytes(raw.GetInt("MaximumReplicationSize")),
            PendingSize = Megabytes(raw.GetInt("PendingReplicationSize")),
            AverageLatency = raw.GetProperty<TimeSpan>("AverageReplicationLatency"),
            Errors = (int)raw.GetInt("ReplicationErrors"),
            SuccessfulReplications = (int)raw.GetInt("SuccessfulReplicationCount"),
            MissedReplicationCount = (int)raw.GetInt("MissedReplicationCount")
        };
    }

    private static string Megabytes(long bytes)
        => (bytes / (decimal)VirtualMachineHelper.Megabyte).ToString("0.##", CultureInfo.InvariantCulture) + " MB";

    private void RunForVm(string virtualMachineId, string cmdlet)
    {
        var vm = GetVirtualMachine(virtualMachineId);
        using var powerShellManager = GetPsManager(virtualMachineId);
        ExecuteForVm(powerShellManager, cmdlet, vm.Name);
    }
}
