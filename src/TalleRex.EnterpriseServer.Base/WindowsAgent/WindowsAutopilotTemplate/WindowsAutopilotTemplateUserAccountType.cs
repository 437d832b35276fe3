namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template user account type.
/// </summary>
public enum WindowsAutopilotTemplateUserAccountType
{
    Administrator,
    Standard,
}
