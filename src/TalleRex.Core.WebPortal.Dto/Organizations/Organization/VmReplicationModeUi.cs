namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' VmReplicationMode, in its order: the server's mapper casts the value across.
/// </summary>
public enum VmReplicationModeUi
{
    None,
    Primary,
    Replica,
    TestReplica,
    ExtendedReplica
}
