namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Where a risky sign-in came from.
/// </summary>
public class RiskySignInLocation
{
    public string City { get; set; }
    public string CountryOrRegion { get; set; }
    public string State { get; set; }
}
