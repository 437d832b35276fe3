namespace TalleRex.Providers.Base.Virtualization.Replication;

public class VmReplication
{
    public string Thumbprint { get; set; }
    public string[] VhdToReplicate { get; set; }
    public ReplicaFrequency ReplicaFrequency { get; set; }
    public int AdditionalRecoveryPoints { get; set; }
    public int VSSSnapshotFrequencyHour { get; set; }
}
