using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device user info.
/// </summary>
public class DeviceUserInfo
{
    public int AccountId { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public string AccountDisplayName { get; set; }
    public string Name { get; set; }

    /// <summary>The UPN of the user's account; the name the agent reported where the user has no account.</summary>
    public string UserPrincipalName { get; set; }
    public bool IsAzureAd { get; set; }
}
