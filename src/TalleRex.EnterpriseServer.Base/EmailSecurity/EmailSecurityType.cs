namespace TalleRex.EnterpriseServer.Base.EmailSecurity;

/// <summary>
/// Kind of an email security route; members match the portal's EmailSecurityType.
/// </summary>
public enum EmailSecurityType
{
    Smtp,
    Outbound,
    Inbound,
}
