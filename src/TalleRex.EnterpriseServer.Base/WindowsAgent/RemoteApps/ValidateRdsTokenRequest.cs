namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;

/// <summary>
/// The RD Web Access feed sign-in page's question: is this the SHA-1 Base64 hash of the one-time token stored on the
/// login's Exchange account (ExchangeAccounts.RdsToken)?
/// </summary>
public class ValidateRdsTokenRequest
{
    public string Login { get; set; }

    public string TokenHash { get; set; }
}
