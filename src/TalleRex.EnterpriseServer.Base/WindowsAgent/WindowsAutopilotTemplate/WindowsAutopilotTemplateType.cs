namespace TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAutopilotTemplate;

/// <summary>
/// Windows agent: windows autopilot template type.
/// </summary>
public enum WindowsAutopilotTemplateType
{
    Default,
    Custom,
    // The type that the organization's profile add page gives a new profile (the mapper takes types by name); stored as Custom.
    Jit,
    // The type that the settings page's template add page gives a new template; stored as Custom.
    CloudAssigned,
}
