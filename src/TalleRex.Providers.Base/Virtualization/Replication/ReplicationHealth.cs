namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>Health of a virtual machine's replication.</summary>
public enum ReplicationHealth
{
    Normal,
    Warning,
    Error
}
