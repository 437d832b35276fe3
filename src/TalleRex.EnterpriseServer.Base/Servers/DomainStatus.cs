namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// Registration status of a domain; values match the portal's DomainStatusUi.
/// </summary>
public enum DomainStatus
{
    None = 0,
    Active = 1,
    Pending = 2
}
