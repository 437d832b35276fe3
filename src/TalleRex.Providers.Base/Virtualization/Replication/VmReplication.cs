namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>The replication settings of a virtual machine.</summary>
public class VmReplication
{
    public string Thumbprint { get; set; }
    /// <summary>Paths of the virtual hard disks that are replicated.</summary>
    public string[] VhdToReplicate { get; set; }
    public ReplicaFrequency ReplicaFrequency { get; set; }
    public int AdditionalRecoveryPoints { get; set; }
    public int VSSSnapshotFrequencyHour { get; set; }
}
