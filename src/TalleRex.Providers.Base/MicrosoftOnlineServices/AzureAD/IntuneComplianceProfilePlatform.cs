namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Platform of an Intune compliance profile; numbers match the portal's IntuneSettingsPlatformTypeUi.
/// </summary>
public enum IntuneComplianceProfilePlatform
{
    Windows = 0,
    MacOs = 1,
    iOs = 2,
    Android = 3
}
