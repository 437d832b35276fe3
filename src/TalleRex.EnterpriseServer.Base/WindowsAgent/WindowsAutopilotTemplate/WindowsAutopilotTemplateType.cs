namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template type.
/// </summary>
public enum WindowsAutopilotTemplateType
{
    Default,
    Custom,
}
