using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.EnterpriseServer.Base.EmailSecurity;

/// <summary>
/// A mail route of the email security service: where filtered mail goes (or comes from), with the
/// smart host's authentication and limits. A MaxMessageSize of -1 means no limit.
/// </summary>
public class EmailSecurityRoute
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Route { get; set; }
    public int UserId { get; set; }
    public string Username { get; set; }
    public EmailSecurityType RouteType { get; set; }
    public AuthMechanisms SmartHostAuthMechanism { get; set; }
    public bool RequireTls { get; set; }
    public string AuthUsername { get; set; }
    public string AuthPassword { get; set; }
    public bool UseExistingAuthPassword { get; set; }
    public int Port { get; set; }
    public int MaxMessageSize { get; set; }
    public string MxHosts { get; set; }
    public bool EnableSpamExperts { get; set; }
}
