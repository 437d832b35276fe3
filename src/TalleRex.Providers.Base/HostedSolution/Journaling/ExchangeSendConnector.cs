namespace TalleRex.Providers.Base.HostedSolution.Journaling;

public class ExchangeSendConnector
{
    public string[] AddressSpaces { get; set; }
    public string DisplayName { get; set; }
    public bool Enabled { get; set; }
    public long MaxMessageSize { get; set; }
    public string Password { get; set; }
    public long Port { get; set; }
    public bool RequireTLS { get; set; }
    public AuthMechanisms SmartHostAuthMechanism { get; set; }
    public string[] SmartHosts { get; set; }
    public string Username { get; set; }
}
