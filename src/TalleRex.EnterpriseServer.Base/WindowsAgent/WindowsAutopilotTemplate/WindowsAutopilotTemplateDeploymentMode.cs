namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template deployment mode.
/// </summary>
public enum WindowsAutopilotTemplateDeploymentMode
{
    UserDriven,
    SelfDeploying,
    AutopilotForExisiting,
}
