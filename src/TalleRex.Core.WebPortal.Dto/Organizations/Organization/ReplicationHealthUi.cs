namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' ReplicationHealth, in its order: the server's mapper casts the value across.
/// </summary>
public enum ReplicationHealthUi
{
    Normal,
    Warning,
    Error
}
