namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template show hide type.
/// </summary>
public enum WindowsAutopilotTemplateShowHideType
{
    Show,
    Hide,
}
