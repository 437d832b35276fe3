namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A rights-management template (Get-RMSTemplate). Filled by name from the cmdlet output.
/// </summary>
public class ExchangeOnlineRMSTemplate
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
