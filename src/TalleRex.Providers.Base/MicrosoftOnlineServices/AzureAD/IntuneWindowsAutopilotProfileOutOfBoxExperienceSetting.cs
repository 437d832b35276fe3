namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The out-of-box experience settings of a Windows Autopilot deployment profile.
/// </summary>
public class IntuneWindowsAutopilotProfileOutOfBoxExperienceSetting
{
    public bool PrivacySettingsHidden { get; set; }
    public bool EulaHidden { get; set; }
    public string UserType { get; set; }
    public string DeviceUsageType { get; set; }
    public bool KeyboardSelectionPageSkipped { get; set; }
    public bool EscapeLinkHidden { get; set; }
}
