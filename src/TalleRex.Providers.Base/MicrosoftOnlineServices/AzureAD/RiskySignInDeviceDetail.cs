namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The device a risky sign-in came from.
/// </summary>
public class RiskySignInDeviceDetail
{
    public string Browser { get; set; }
    public string DeviceId { get; set; }
    public string DisplayName { get; set; }
    public bool? IsCompliant { get; set; }
    public bool? IsManaged { get; set; }
    public string OperatingSystem { get; set; }
    public string TrustType { get; set; }
}
