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
    public bool IsAzureAd { get; set; }
}
