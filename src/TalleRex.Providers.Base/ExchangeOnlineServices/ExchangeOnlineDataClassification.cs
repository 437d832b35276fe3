namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A sensitive information type (Get-DataClassification). Filled by name from the cmdlet output.
/// </summary>
public class ExchangeOnlineDataClassification
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
