namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A compliance profile to create in Intune: its name, platform and setting values. Only the
/// settings of the profile's own platform are applied.
/// </summary>
public class IntuneComplianceProfile
{
    public string Name { get; set; }
    public IntuneComplianceProfilePlatform Platform { get; set; }
    public IntuneComplianceProfileSetting[] Settings { get; set; }
}
