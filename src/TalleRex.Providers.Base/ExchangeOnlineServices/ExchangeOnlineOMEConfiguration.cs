namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An Office Message Encryption configuration (Get-OMEConfiguration). Filled by name from the cmdlet output.
/// </summary>
public class ExchangeOnlineOMEConfiguration
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
