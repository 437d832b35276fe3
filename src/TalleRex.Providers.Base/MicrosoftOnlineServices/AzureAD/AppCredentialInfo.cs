namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A secret ("ClientSecret") or certificate ("Certificate") of an app registration.
/// LifetimeDays is null when either date is missing.
/// </summary>
public class AppCredentialInfo
{
    public string Type { get; set; }
    public string DisplayName { get; set; }
    public DateTime? StartDateTime { get; set; }
    public DateTime? EndDateTime { get; set; }
    public int? LifetimeDays { get; set; }
}
