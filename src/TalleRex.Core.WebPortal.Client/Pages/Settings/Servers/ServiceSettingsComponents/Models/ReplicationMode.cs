namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

/// <summary>
/// The replication role that the Hyper-V settings editor offers and stores by name in the service's "ReplicaMode"
/// setting; written from the editor, which names these three (None when the stored name doesn't parse).
/// </summary>
public enum ReplicationMode
{
    None,
    ReplicaServer,
    AssociatedReplica
}
