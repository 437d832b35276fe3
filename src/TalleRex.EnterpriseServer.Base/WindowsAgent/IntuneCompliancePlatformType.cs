namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance platform type.
/// </summary>
public enum IntuneCompliancePlatformType
{
    All,
    Windows,
    Mac,
    iOS,
    Android,
}
