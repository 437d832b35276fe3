namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// A user logged on to a device of a Defender alert.
/// </summary>
public class MicrosoftDefenderIncidentAlertDeviceUser
{
    public string AccountName { get; set; }
    public string DomainName { get; set; }
}
