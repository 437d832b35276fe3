namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune settings platform type.
/// </summary>
public enum IntuneSettingsPlatformType
{
    Windows,
    Mac,
    iOS,
    Android,
}
