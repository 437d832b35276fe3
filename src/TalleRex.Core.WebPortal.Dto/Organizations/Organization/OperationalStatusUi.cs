namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' OperationalStatus (a virtual machine's heartbeat), which the server's mapper converts from by name.
/// </summary>
public enum OperationalStatusUi
{
    None = 0,
    Ok,
    Error,
    NoContact,
    LostCommunication,
    Paused
}
