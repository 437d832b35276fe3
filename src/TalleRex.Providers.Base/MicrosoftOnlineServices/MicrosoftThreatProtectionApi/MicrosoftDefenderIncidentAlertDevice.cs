namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// A device named by a Defender alert.
/// </summary>
public class MicrosoftDefenderIncidentAlertDevice
{
    public string DeviceDnsName { get; set; }
    public string AadDeviceId { get; set; }
    public string DefenderAvStatus { get; set; }
    public string FirstSeen { get; set; }
    public string HealthStatus { get; set; }
    public MicrosoftDefenderIncidentAlertDeviceUser[] LoggedOnUsers { get; set; }
    public string MdatpDeviceId { get; set; }
    public string OnboardingStatus { get; set; }
    public string OsBuild { get; set; }
    public string OsPlatform { get; set; }
    public string OsProcessor { get; set; }
    public string RbacGroupName { get; set; }
    public string RiskScore { get; set; }
    public string[] Tags { get; set; }
    public string Version { get; set; }
}
