namespace TalleRex.Providers.Base.Virtualization.Replication;

/// <summary>
/// The role a virtualization service plays in replication, stored by name in its "ReplicaMode" setting.
/// Written from its caller (the portal's ServiceController, which offers the services whose setting reads
/// ReplicaServer, the name the Hyper-V settings editor stores for a replica server, as replica servers).
/// </summary>
public enum ReplicaMode
{
    ReplicaServer
}
