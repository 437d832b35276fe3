namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template.
/// </summary>
public class WindowsAutopilotTemplate
{
    public bool ConvertAllTargetedDevicesToAutopilot { get; set; }
    public string DeviceNameTemplate { get; set; }
    public bool KeyboardSelectionPageSkipped { get; set; }
    public bool PreprovisioningAllowed { get; set; }
    public bool? EscapeLinkHidden { get; set; }
    public bool? PrivacySettingsHidden { get; set; }
    public bool? EulaHidden { get; set; }
    public bool? HybridAzureADJoinSkipConnectivityCheck { get; set; }
    public WindowsAutopilotTemplateAzureAdJoinType AzureAdJoinType { get; set; }
    public int Id { get; set; }
    public int? ItemId { get; set; }
    public WindowsAutopilotTemplateType Type { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public WindowsAutopilotTemplateDeploymentMode DeploymentMode { get; set; }
    public WindowsAutopilotTemplateShowHideType ShowMicrosoftSoftwareLicenseTerms { get; set; }
    public WindowsAutopilotTemplateShowHideType ShowPrivacySettings { get; set; }
    public WindowsAutopilotTemplateShowHideType HideChangeAccountOptions { get; set; }
    public WindowsAutopilotTemplateUserAccountType UserAccountType { get; set; }
    public string Locale { get; set; }
    public WindowsAutopilotTemplateYesNoType ApplyDeviceNameTemplate { get; set; }
    public bool IsDefaultForNewDeviceSettings { get; set; }
}
