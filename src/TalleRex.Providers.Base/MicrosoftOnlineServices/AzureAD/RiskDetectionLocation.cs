namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Where the activity of a risk detection came from.
/// </summary>
public class RiskDetectionLocation
{
    public string City { get; set; }
    public string CountryOrRegion { get; set; }
    public string State { get; set; }
}
