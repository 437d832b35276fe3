namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Intune feature update profile: its name and the Windows version devices are kept on
/// (e.g. "Windows 11, version 23H2").
/// </summary>
public class WindowsFeatureUpdateProfile
{
    public string? Name { get; set; }
    public string? FeatureUpdateVersion { get; set; }
}
