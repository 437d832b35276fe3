namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template yes no type.
/// </summary>
public enum WindowsAutopilotTemplateYesNoType
{
    Yes,
    No,
}
