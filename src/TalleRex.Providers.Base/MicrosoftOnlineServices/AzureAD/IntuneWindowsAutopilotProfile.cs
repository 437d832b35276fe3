namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A Windows Autopilot deployment profile. Assignments is null unless they were asked for.
/// </summary>
public class IntuneWindowsAutopilotProfile
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public string Locale { get; set; }
    public IntuneWindowsAutopilotProfileOutOfBoxExperienceSetting OutOfBoxExperienceSetting { get; set; }
    public bool HardwareHashExtractionEnabled { get; set; }
    public string DeviceNameTemplate { get; set; }
    public string DeviceType { get; set; }
    public bool PreprovisioningAllowed { get; set; }
    public string[] RoleScopeTagIds { get; set; }
    public string ManagementServiceAppId { get; set; }
    public bool? HybridAzureADJoinSkipConnectivityCheck { get; set; }
    public IntuneWindowsAutopilotProfileAssignment[] Assignments { get; set; }
}
