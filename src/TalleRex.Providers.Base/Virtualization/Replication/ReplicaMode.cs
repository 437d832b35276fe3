namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// The role a virtualization service plays in replication, stored by name in its "ReplicaMode" setting.
/// Written from its caller (the portal's ServiceController, which offers the services whose setting reads
/// Replica as replica servers); no other member is named.
/// </summary>
public enum ReplicaMode
{
    Replica
}
